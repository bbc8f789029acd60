/*
 * Scores whether a minimal client version is enforced for Windows, macOS and Linux, as a
 * recommendation-level entry out of 10. Each platform whose check is off or whose version string
 * is blank is named in the message, and any such platform drops the score to 0.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessMinimalVersion : SecurityWeakness
    {
        /// <summary>
        /// Uses the parameterless base constructor because the message and the score depend on
        /// several settings, and these are assigned at the end.
        /// </summary>
        public SecurityWeaknessMinimalVersion(DataSourceSettings datasourceSettings)
        {
            bool checkMinimalVersion = datasourceSettings.CheckMinimalVersion;
            bool checkMinimalVersionMac = datasourceSettings.CheckMinimalVersionMac;
            var checkMinimalVersionLinux = datasourceSettings.CheckMinimalVersionLinux;

            string minVersion = datasourceSettings.RDMMinimalVersion;
            string minMacVersion = datasourceSettings.RDMMinimalVersionMac;
            string minLinuxVersion = datasourceSettings.RDMMinimalVersionLinux;
            List<string> missingPlatform = new List<string>();

            // A platform counts as missing when its flag is off or its version is null, empty or
            // whitespace, even if the other of the two is set.
            if (!checkMinimalVersion || string.IsNullOrWhiteSpace(minVersion))
            {
                missingPlatform.Add(Properties.UIResources.gbWindows);
            }

            if (!checkMinimalVersionMac || string.IsNullOrWhiteSpace(minMacVersion))
            {
                missingPlatform.Add(Properties.UIResources.gbMacOS);
            }

            if (!checkMinimalVersionLinux || string.IsNullOrWhiteSpace(minLinuxVersion))
            {
                missingPlatform.Add(Properties.UIResources.gbLinux);
            }

            // Example: with only Windows set, the X message is formatted with the macOS and Linux
            // names joined by ", "; with none missing, the plain message is used.
            var message = missingPlatform.Any() ? string.Format(Properties.MsgResources.SecurityWeakness_MinimalVersionX, string.Join(", ", missingPlatform)) : Properties.MsgResources.SecurityWeakness_MinimalVersion;

            Id = (int)SecurityDashboardWeakness.MinimalVersion;
            Name = LocalizationManager.GetEnumText(SecurityDashboardWeakness.MinimalVersion);
            Score = missingPlatform.Any() ? 0 : SECURITY_DASHBOARD_SCORE_RECOMMENDATION;
            ScoreMax = SECURITY_DASHBOARD_SCORE_RECOMMENDATION;
            // Severity stays Recommendation whatever the score.
            Severity = SeverityLevel.Recommendation;
            RecommendationMessage = message;
        }
    }
}
