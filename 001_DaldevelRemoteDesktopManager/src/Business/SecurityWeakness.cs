/*
 * Base type for one scored dashboard entry. It records an id taken from the enum value, a
 * localized name, the points earned, the maximum points, a severity, a recommendation text and a
 * report category that defaults to Security. The subclasses here pass either 0 or one of the
 * protected point constants as the score, with that constant as the maximum.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;


namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract class SecurityWeakness
    {

        protected const int SECURITY_DASHBOARD_SCORE_CRITICAL = 100;
        protected const int SECURITY_DASHBOARD_SCORE_HIGH = 70;
        protected const int SECURITY_DASHBOARD_SCORE_LOW = 20;
        protected const int SECURITY_DASHBOARD_SCORE_MEDIUM = 40;
        protected const int SECURITY_DASHBOARD_SCORE_RECOMMENDATION = 10;

        public SecurityWeakness(SecurityDashboardWeakness weakness, int score, int scoreMax, SeverityLevel severityLevel, string recommendationMessage, SecurityReportCategory category = SecurityReportCategory.Security)
        {
            Id = (int)weakness;
            Name = LocalizationManager.GetEnumText<SecurityDashboardWeakness>(weakness);
            Score = score;
            ScoreMax = scoreMax;
            Severity = severityLevel;
            RecommendationMessage = recommendationMessage;
            Category = category;
        }

        /// <summary>
        /// Lets a subclass compute and assign the properties itself, as
        /// SecurityWeaknessMinimalVersion does.
        /// </summary>
        protected SecurityWeakness()
        {
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string RecommendationMessage { get; set; }
        public int Score { get; set; }
        public int ScoreMax { get; set; }
        public SeverityLevel Severity { get; set; }
        public SecurityReportCategory Category { get; set; }
    }
}
