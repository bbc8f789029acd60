namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One account of a password-list credential; Roles limit who may see it (none: everyone).
    /// </summary>
    public class PasswordListItem
    {
        public string Description { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        public string[] Roles { get; set; }

        public string User { get; set; }

        public string Id { get; set; }
    }
}
