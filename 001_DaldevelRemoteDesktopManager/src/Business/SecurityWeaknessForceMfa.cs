using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessForceMfa : SecurityWeakness
    {
        /// <summary>
        /// Enforced MFA scores 40 of 40, and High severity otherwise.
        /// </summary>
        public SecurityWeaknessForceMfa(bool forceMfa) : base(SecurityDashboardWeakness.ForceMfa, forceMfa ? 40 : 0, 40, forceMfa ? SeverityLevel.Low :  SeverityLevel.High, Properties.MsgResources.SecurityWeakness_EnforceMfaRecommendation)
        {
        }
    }
}
