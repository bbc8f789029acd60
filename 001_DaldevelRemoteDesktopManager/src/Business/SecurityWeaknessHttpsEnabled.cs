/*
 * Scores whether HTTPS is enabled, using the largest point constant, 100.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessHttpsEnabled : SecurityWeakness
    {
        /// <summary>
        /// Enabled earns 100 and Low severity; disabled earns 0 with Critical severity, leaving all
        /// 100 points unearned in the totals.
        /// </summary>
        public SecurityWeaknessHttpsEnabled(bool httpsEnabled) : base(SecurityDashboardWeakness.HttpsEnabled, httpsEnabled ? SECURITY_DASHBOARD_SCORE_CRITICAL : 0, SECURITY_DASHBOARD_SCORE_CRITICAL, httpsEnabled ? SeverityLevel.Low : SeverityLevel.Critical, Properties.MsgResources.SecurityWeakness_EnableHttpsRecommendation)
        {
        }
    }
}
