using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessIgnoreAppCertificateErrors : SecurityWeakness
    {
        /// <summary>
        /// When the flag is true this scores the full 70 of 70, and VeryHigh severity otherwise.
        /// </summary>
        public SecurityWeaknessIgnoreAppCertificateErrors(bool ignoreAppCertificateErrors) : base(SecurityDashboardWeakness.IgnoreAppCertificateErrors, ignoreAppCertificateErrors ? SECURITY_DASHBOARD_SCORE_HIGH : 0, SECURITY_DASHBOARD_SCORE_HIGH, ignoreAppCertificateErrors ? SeverityLevel.Low : SeverityLevel.VeryHigh, Properties.MsgResources.SecurityWeakness_IgnoreAppCertificateErrors, SecurityReportCategory.Datasource)
        {
        }
    }
}
