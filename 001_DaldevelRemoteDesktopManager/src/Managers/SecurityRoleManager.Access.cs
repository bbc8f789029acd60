using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class SecurityRoleManager
    {
        /// <summary>
        /// Whether the user holds a data-source-wide right: administrators hold them all, and
        /// no role of this program gives them to other users.
        /// </summary>
        internal static bool HasAccess(SecurityRoleDataSourceRight right) => SecurityManager.IsAdministrator;
    }
}
