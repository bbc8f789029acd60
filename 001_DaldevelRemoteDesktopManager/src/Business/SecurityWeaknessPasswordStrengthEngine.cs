/*
 * Scores the chosen password strength calculator out of 20 points.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessPasswordStrengthEngine : SecurityWeakness
    {
        /// <summary>
        /// ZXCvbn and Default earn 20 with Low severity; every other calculator value earns 0 with
        /// Medium, so a new enum value scores 0 unless it is listed in both conditions.
        /// </summary>
        public SecurityWeaknessPasswordStrengthEngine(PasswordStrengthCalculator strengthCalculator) : base(SecurityDashboardWeakness.PwStrengthEngine, strengthCalculator == PasswordStrengthCalculator.ZXCvbn || strengthCalculator == PasswordStrengthCalculator.Default ? SECURITY_DASHBOARD_SCORE_LOW : 0, SECURITY_DASHBOARD_SCORE_LOW,  strengthCalculator == PasswordStrengthCalculator.ZXCvbn || strengthCalculator == PasswordStrengthCalculator.Default ? SeverityLevel.Low : SeverityLevel.Medium, Properties.MsgResources.SecurityWeakness_PasswordStrengthAnalyzer)
        {
        }
    }
}
