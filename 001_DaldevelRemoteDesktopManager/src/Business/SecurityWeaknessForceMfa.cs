/*
 * Scores whether MFA is enforced, out of 40 points, in the default Security category.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessForceMfa : SecurityWeakness
    {
        /// <summary>
        /// Enforced earns 40 and Low severity; not enforced earns 0 and High.
        /// </summary>
        public SecurityWeaknessForceMfa(bool forceMfa) : base(SecurityDashboardWeakness.ForceMfa, forceMfa ? SECURITY_DASHBOARD_SCORE_MEDIUM : 0, SECURITY_DASHBOARD_SCORE_MEDIUM, forceMfa ? SeverityLevel.Low :  SeverityLevel.High, Properties.MsgResources.SecurityWeakness_EnforceMfaRecommendation)
        {
        }
    }
}
