using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The security of an entry: who sees it, its permissions and whether it goes offline.
    /// </summary>
    [Serializable]
    public class SecurityConnection
    {
        public AllowOffline AllowOffline { get; set; }

        public ConnectionPermission[] Permissions { get; set; } = new ConnectionPermission[0];

        public SecurityRoleOverride RoleOverride { get; set; }

        public SecurityRoleOverride ViewOverride { get; set; }
    }
}
