/*
 * Scores whether user vault activities are logged, out of 20 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessLogUserVaultActivities : SecurityWeakness
    {
        /// <summary>
        /// Logging on earns 20 with Low severity and logging off earns 0 with Medium severity, in
        /// the default Security category.
        /// </summary>
        public SecurityWeaknessLogUserVaultActivities(bool logUserVaultActivities) : base(SecurityDashboardWeakness.LogUserVaultActivities, logUserVaultActivities ? SECURITY_DASHBOARD_SCORE_LOW : 0, SECURITY_DASHBOARD_SCORE_LOW, logUserVaultActivities ? SeverityLevel.Low : SeverityLevel.Medium, Properties.MsgResources.SecurityWeakness_LogUserVaultActivities)
        {
        }
    }
}
