using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who may use one right on an entry: the roles (or user IDs) listed, as the override says.
    /// </summary>
    [Serializable]
    public class ConnectionPermission
    {
        public SecurityRoleOverride Override { get; set; }

        public SecurityRoleRight Right { get; set; }

        public string[] Roles { get; set; } = new string[0];
    }
}
