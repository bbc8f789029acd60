/*
 * Scores whether the application password is encrypted, out of 40 points, under the Datasource
 * category.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessApplicationPasswordEncryption : SecurityWeakness
    {
        /// <summary>
        /// Encrypted earns 40 with Low severity and unencrypted earns 0 with High; the same
        /// recommendation text is set either way.
        /// </summary>
        public SecurityWeaknessApplicationPasswordEncryption(bool applicationPasswordEncrypt) : base(SecurityDashboardWeakness.ApplicationPasswordEncryption, applicationPasswordEncrypt ? SECURITY_DASHBOARD_SCORE_MEDIUM : 0, SECURITY_DASHBOARD_SCORE_MEDIUM, applicationPasswordEncrypt ? SeverityLevel.Low : SeverityLevel.High, Properties.MsgResources.SecurityWeakness_ApplicationPasswordEncryption, SecurityReportCategory.Datasource)
        {
        }
    }
}
