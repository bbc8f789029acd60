/*
 * Scores the RDP authentication level out of 10 points, under the Datasource category.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessRDPAuthenticationLevel : SecurityWeakness
    {
        /// <summary>
        /// RequireAuthentication and WarnOnFailedAuthentication both earn 10 with Low severity; any
        /// other level earns 0 with Recommendation severity, and the same condition is tested once
        /// for the score and once for the severity.
        /// </summary>
        public SecurityWeaknessRDPAuthenticationLevel(AuthentificationLevel rdpAuthLevel) : base(SecurityDashboardWeakness.RDPAuthLevel, (rdpAuthLevel == AuthentificationLevel.RequireAuthentication || rdpAuthLevel == AuthentificationLevel.WarnOnFailedAuthentication) ? SECURITY_DASHBOARD_SCORE_RECOMMENDATION : 0, SECURITY_DASHBOARD_SCORE_RECOMMENDATION, (rdpAuthLevel == AuthentificationLevel.RequireAuthentication || rdpAuthLevel == AuthentificationLevel.WarnOnFailedAuthentication) ? SeverityLevel.Low : SeverityLevel.Recommendation, Properties.MsgResources.SecurityWeakness_RDPAuthenticationLevel, SecurityReportCategory.Datasource)
        {
        }
    }
}
