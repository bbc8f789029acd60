/*
 * Scores whether vault creation is restricted, out of 20 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessRestrictedVaultCreation : SecurityWeakness
    {
        /// <summary>
        /// When vaultLocked is true the entry earns 20 and Low severity; false earns 0 and Medium.
        /// </summary>
        public SecurityWeaknessRestrictedVaultCreation(bool vaultLocked) : base(SecurityDashboardWeakness.VaultLocked, vaultLocked ? SECURITY_DASHBOARD_SCORE_LOW : 0, SECURITY_DASHBOARD_SCORE_LOW, vaultLocked ? SeverityLevel.Low : SeverityLevel.Medium, Properties.MsgResources.SecurityWeakness_RestrictedVaultCreationRecommendation)
        {
        }
    }
}
