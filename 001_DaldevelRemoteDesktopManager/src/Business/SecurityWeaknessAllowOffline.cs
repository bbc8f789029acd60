/*
 * Scores whether offline mode is allowed, out of 40 points, under the default Security category.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessAllowOffline : SecurityWeakness
    {
        /// <summary>
        /// Allowed earns 40 and Low severity; disallowed earns 0 and High.
        /// </summary>
        public SecurityWeaknessAllowOffline(bool allowOffline) : base(SecurityDashboardWeakness.AllowOffline, allowOffline ? SECURITY_DASHBOARD_SCORE_MEDIUM : 0, SECURITY_DASHBOARD_SCORE_MEDIUM, allowOffline ? SeverityLevel.Low : SeverityLevel.High, Properties.MsgResources.SecurityWeakness_AllowOffline)
        {
        }
    }
}
