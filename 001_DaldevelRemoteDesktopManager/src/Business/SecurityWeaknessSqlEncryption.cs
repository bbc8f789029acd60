/*
 * Scores whether SQL connection encryption is enabled, out of 40 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessSqlEncryption : SecurityWeakness
    {
        /// <summary>
        /// Enabled earns 40 and Low severity; disabled earns 0 and High, in the default Security
        /// category.
        /// </summary>
        public SecurityWeaknessSqlEncryption(bool sqlEncryptionEnabled) : base(SecurityDashboardWeakness.SqlEncryption, sqlEncryptionEnabled ? SECURITY_DASHBOARD_SCORE_MEDIUM : 0, SECURITY_DASHBOARD_SCORE_MEDIUM, sqlEncryptionEnabled ? SeverityLevel.Low : SeverityLevel.High, Properties.MsgResources.SecurityWeakness_EnableSSLForSQLServerRecommendation)
        {
        }
    }
}
