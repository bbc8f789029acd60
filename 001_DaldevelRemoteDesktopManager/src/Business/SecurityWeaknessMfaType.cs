/*
 * Scores the MFA type out of 10 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessMfaType : SecurityWeakness
    {
        /// <summary>
        /// SMS or email MFA earns 0 with Recommendation severity; any other type earns 10 with Low.
        /// </summary>
        public SecurityWeaknessMfaType(bool isMfaSmsOrEmail) : base(SecurityDashboardWeakness.MfaSmsOrEmail, !isMfaSmsOrEmail ? SECURITY_DASHBOARD_SCORE_RECOMMENDATION : 0, SECURITY_DASHBOARD_SCORE_RECOMMENDATION, !isMfaSmsOrEmail ? SeverityLevel.Low : SeverityLevel.Recommendation, Properties.MsgResources.SecurityWeakness_SmsOrEmailNoRecommendedMfA)
        {
        }
    }
}
