using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who holds one right on an entry, as saved with it.
    /// </summary>
    [Serializable]
    public class ConnectionPermission
    {
        public SecurityRoleOverride Override { get; set; }

        public SecurityRoleRight Right { get; set; }

        /// <summary>
        /// The names of the roles and the IDs of the users listed.
        /// </summary>
        public string[] Roles { get; set; } = new string[0];
    }
}
