/*
 * Scores whether a password template is set, out of 40 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessPasswordTemplate : SecurityWeakness
    {
        /// <summary>
        /// A null, empty or whitespace template earns 0 and High severity; any other text earns 40
        /// and Low, without its content being checked.
        /// </summary>
        public SecurityWeaknessPasswordTemplate(string passwordTemplate) : base(SecurityDashboardWeakness.PwTemplate, !string.IsNullOrWhiteSpace(passwordTemplate) ? SECURITY_DASHBOARD_SCORE_MEDIUM : 0, SECURITY_DASHBOARD_SCORE_MEDIUM, !string.IsNullOrWhiteSpace(passwordTemplate) ? SeverityLevel.Low : SeverityLevel.High, Properties.MsgResources.SecurityWeakness_DefaultPasswordTemplate)
        {
        }
    }
}
