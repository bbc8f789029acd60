namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who holds one right on an entry: as inherited, everyone, or the roles and users listed.
    /// </summary>
    public class PermissionSecurityRoleInfo
    {
        public PermissionSecurityRoleInfo(SecurityRoleRight right)
        {
            this.Right = right;
        }

        public SecurityRoleOverride Override { get; set; }

        public SecurityRoleRight Right { get; }

        public string[] Roles { get; set; }
    }
}
