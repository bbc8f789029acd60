/*
 * Scores the use of legacy security out of 10, the recommendation-level constant.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessLegacySecurity : SecurityWeakness
    {
        /// <summary>
        /// Not using legacy security earns 10 and Low severity; using it earns 0 with
        /// Recommendation severity.
        /// </summary>
        public SecurityWeaknessLegacySecurity(bool useLegacySecurity) : base(SecurityDashboardWeakness.LegacySecurity, !useLegacySecurity ? SECURITY_DASHBOARD_SCORE_RECOMMENDATION : 0, SECURITY_DASHBOARD_SCORE_RECOMMENDATION, !useLegacySecurity ? SeverityLevel.Low : SeverityLevel.Recommendation, Properties.MsgResources.SecurityWeakness_UsingLegacySecurityIsNotRecommended)
        {
        }
    }
}
