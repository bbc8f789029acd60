/*
 * Scores whether a master key is configured, out of 70 points.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessMasterkeyConfigured : SecurityWeakness
    {
        /// <summary>
        /// Configured earns 70 and Low severity; not configured earns 0 and VeryHigh.
        /// </summary>
        public SecurityWeaknessMasterkeyConfigured(bool masterkeyConfigured) : base(SecurityDashboardWeakness.MasterkeyConfigured, masterkeyConfigured ? SECURITY_DASHBOARD_SCORE_HIGH : 0, SECURITY_DASHBOARD_SCORE_HIGH, masterkeyConfigured ? SeverityLevel.Low : SeverityLevel.VeryHigh, Properties.MsgResources.SecurityWeakness_MasterkeyConfigured)
        {
        }
    }
}
