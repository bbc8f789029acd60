/*
 * Collects scored entries and rolls them up into a ratio and a level for the dashboard. TotalScore
 * and TotalScoreMax are summed from the list on every read, AverageScore divides them, and
 * SecurityDashboardLevelResult buckets that ratio. GetCategorySpecificEntity builds a new entity
 * over a filtered copy of the list, so the same rollup applies per category, while MoreInfo starts
 * empty in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityDashboardInfoEntity
    {
        public List<(string, string)> MoreInfo { get; private set; } = new List<(string, string)>();
        public List<SecurityWeakness> Weakness { get; private set; } = new List<SecurityWeakness>();
        public double AverageScore
        {
            get
            {
                // Returns 0 when either sum is zero or negative, which covers an empty list and
                // avoids dividing by zero.
                if (TotalScore <= 0 || TotalScoreMax <= 0)
                    return 0;

                // Example: scores 40 and 0 against maxima 40 and 100 give 40/140 = 0.2857, which
                // rounds to 0.29.
                return Math.Round(TotalScore / (double)TotalScoreMax, 2);
            }
        }

        public SecurityDashboardLevelResult SecurityDashboardLevelResult
        {
            get
            {
                // Ratios of 0.2 or less stay Inconclusive, and each upper bound is inclusive, so
                // exactly 0.4 is Deficient, as is the 0.29 above.
                var value = SecurityDashboardLevelResult.Inconclusive;
                if (AverageScore > 0.2 && AverageScore <= 0.4)
                {
                    value = SecurityDashboardLevelResult.Deficient;
                }
                else if (AverageScore > 0.4 && AverageScore <= 0.6)
                {
                    value = SecurityDashboardLevelResult.Medium;
                }
                else if (AverageScore > 0.6 && AverageScore <= 0.8)
                {
                    value = SecurityDashboardLevelResult.Good;
                }
                else if (AverageScore > 0.8)
                {
                    value = SecurityDashboardLevelResult.Optimal;
                }
                return value;
            }
        }

        public int TotalScore => this.Weakness.Sum(x => x.Score);
        public int TotalScoreMax => this.Weakness.Sum(x => x.ScoreMax);

        public void AddWeakness(SecurityWeakness weakness)
        {
            Weakness.Add(weakness);
        }

        public SecurityDashboardInfoEntity GetCategorySpecificEntity(SecurityReportCategory category)
        {
            return new SecurityDashboardInfoEntity()
            {
                Weakness = this.Weakness.Where(x => x.Category == category).ToList()
            };
        }
    }
}
