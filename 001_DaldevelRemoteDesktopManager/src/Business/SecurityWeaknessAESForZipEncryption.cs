using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Using ZipCrypto scores 0 of 40 with High severity. Otherwise it scores 40.
    /// </summary>
    public class SecurityWeaknessAESForZipEncryption : SecurityWeakness
    {

        public SecurityWeaknessAESForZipEncryption(bool useZipCrypto) : base(SecurityDashboardWeakness.AESForZipEncryption, useZipCrypto ? 0 : 40, 40, useZipCrypto ? SeverityLevel.High :  SeverityLevel.Low, Properties.MsgResources.SecurityWeakness_AESForZipEncryption, SecurityReportCategory.Datasource)
        {
        }
    }
}
