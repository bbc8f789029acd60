/*
 * Scores the security provider setting out of 70 points and picks its message by data source type.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessSecurityProvider : SecurityWeakness
    {
        /// <summary>
        /// True earns 70 and Low severity, false earns 0 and VeryHigh; for the
        /// RemoteDesktopManagerServer type the message is formatted with that type's display name,
        /// and otherwise the generic recommendation text is used.
        /// </summary>
        public SecurityWeaknessSecurityProvider(bool securityProviderResult, DataSourceType datasourceType) : base(SecurityDashboardWeakness.SecurityProvider, securityProviderResult ? SECURITY_DASHBOARD_SCORE_HIGH : 0, SECURITY_DASHBOARD_SCORE_HIGH, securityProviderResult ? SeverityLevel.Low : SeverityLevel.VeryHigh, datasourceType == DataSourceType.RemoteDesktopManagerServer ? string.Format(Properties.MsgResources.SecurityWeakness_UsingASecurityProviderIsNotRecommendedWithX, Properties.BusinessResources.DataSourceType_RDMS) : Properties.MsgResources.SecurityWeakness_UsingASecurityProviderIsRecommended)
        {
        }
    }
}
