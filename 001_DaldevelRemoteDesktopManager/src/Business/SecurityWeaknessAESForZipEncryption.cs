/*
 * Scores the zip encryption choice under the Datasource category, out of 40 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessAESForZipEncryption : SecurityWeakness
    {

        /// <summary>
        /// Using ZipCrypto earns 0 with High severity; otherwise the entry earns the full 40 with
        /// Low severity.
        /// </summary>
        public SecurityWeaknessAESForZipEncryption(bool useZipCrypto) : base(SecurityDashboardWeakness.AESForZipEncryption, useZipCrypto ? 0 : SECURITY_DASHBOARD_SCORE_MEDIUM, SECURITY_DASHBOARD_SCORE_MEDIUM, useZipCrypto ? SeverityLevel.High :  SeverityLevel.Low, Properties.MsgResources.SecurityWeakness_AESForZipEncryption, SecurityReportCategory.Datasource)
        {
        }
    }
}
