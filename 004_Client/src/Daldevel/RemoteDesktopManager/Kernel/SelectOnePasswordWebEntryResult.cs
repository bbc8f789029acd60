namespace Daldevel.RemoteDesktopManager.Kernel
{
    using PasswordManagerAccess.OnePassword;

    /// <summary>
    /// The 1Password entry the user picked and its vault, or that the user cancelled.
    /// </summary>
    public class SelectOnePasswordWebEntryResult
    {
        public Account Account { get; set; }

        public bool Canceled { get; set; }

        public string VaultID { get; set; }
    }
}
