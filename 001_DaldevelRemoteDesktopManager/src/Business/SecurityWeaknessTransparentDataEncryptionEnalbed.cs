/*
 * Scores whether SQL transparent data encryption is enabled, out of 40 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessTransparentDataEncryptionEnalbed : SecurityWeakness
    {
        /// <summary>
        /// Enabled earns 40 with Low severity and disabled earns 0 with High severity; the
        /// recommendation text is the same either way.
        /// </summary>
        public SecurityWeaknessTransparentDataEncryptionEnalbed(bool sqlTransparentEncryptionEnabled) : base(SecurityDashboardWeakness.TransparentDataEncryption, sqlTransparentEncryptionEnabled ? SECURITY_DASHBOARD_SCORE_MEDIUM : 0, SECURITY_DASHBOARD_SCORE_MEDIUM, sqlTransparentEncryptionEnabled ? SeverityLevel.Low : SeverityLevel.High, Properties.MsgResources.SecurityWeakness_EnableSQTDERecommendation)
        {
        }
    }
}
