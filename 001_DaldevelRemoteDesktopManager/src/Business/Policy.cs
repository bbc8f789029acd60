namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The restrictions an administrator sets on the program; all off by default.
    /// </summary>
    public class Policy
    {
        public bool DisableMyAccountSettings { get; set; }

        public bool DisableRevealPasswordInMyAccountSettings { get; set; }

        public bool HidePortInRDP { get; set; }

        /// <summary>
        /// No one may reveal the passwords of entries.
        /// </summary>
        public bool DisableRevealPassword { get; set; }
    }
}
