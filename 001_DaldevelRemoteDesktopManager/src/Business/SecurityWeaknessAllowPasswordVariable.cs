/*
 * Scores the password variable setting out of 40 points, under the default Security category.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SecurityWeaknessAllowPasswordVariable : SecurityWeakness
    {
        /// <summary>
        /// The flag is negated: when variables are not allowed the entry earns 40 and Low, and when
        /// they are allowed it earns 0 and High.
        /// </summary>
        public SecurityWeaknessAllowPasswordVariable(bool allowPasswordVariable) : base(SecurityDashboardWeakness.AllowPasswordVariable, !allowPasswordVariable ? SECURITY_DASHBOARD_SCORE_MEDIUM : 0, SECURITY_DASHBOARD_SCORE_MEDIUM, !allowPasswordVariable ? SeverityLevel.Low : SeverityLevel.High, Properties.MsgResources.SecurityWeakness_AllowDataSourcePasswordVariable)
        {
        }
    }
}
