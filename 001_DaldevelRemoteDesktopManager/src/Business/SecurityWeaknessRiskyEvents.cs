/*
 * Scores whether risky events are allowed, out of 10 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessRiskyEvents : SecurityWeakness
    {
        /// <summary>
        /// Not allowed earns 10 with Low severity; allowed earns 0 with Recommendation severity.
        /// </summary>
        public SecurityWeaknessRiskyEvents(bool riskyEventsAllowed) : base(SecurityDashboardWeakness.RiskyEvents, !riskyEventsAllowed ? SECURITY_DASHBOARD_SCORE_RECOMMENDATION : 0, SECURITY_DASHBOARD_SCORE_RECOMMENDATION, !riskyEventsAllowed ? SeverityLevel.Low : SeverityLevel.Recommendation, Properties.MsgResources.SecurityWeakness_RiskyEventsRecommendation)
        {
        }
    }
}
