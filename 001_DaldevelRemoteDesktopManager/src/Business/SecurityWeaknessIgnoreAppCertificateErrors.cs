using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessIgnoreAppCertificateErrors : SecurityWeakness
    {
        /// <summary>
        /// When the flag is false this scores the full 70 of 70, and VeryHigh severity otherwise.
        /// </summary>
        public SecurityWeaknessIgnoreAppCertificateErrors(bool ignoreAppCertificateErrors) : base(SecurityDashboardWeakness.IgnoreAppCertificateErrors, ignoreAppCertificateErrors ? 0 : SECURITY_DASHBOARD_SCORE_HIGH, SECURITY_DASHBOARD_SCORE_HIGH, ignoreAppCertificateErrors ? SeverityLevel.VeryHigh : SeverityLevel.Low, Properties.MsgResources.SecurityWeakness_IgnoreAppCertificateErrors, SecurityReportCategory.Datasource)
        {
        }
    }
}
