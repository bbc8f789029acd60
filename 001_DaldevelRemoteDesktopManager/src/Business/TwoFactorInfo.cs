namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The second factor of an account: its kind, the account it is for, the shared key and the
    /// code the user must give back.
    /// </summary>
    public class TwoFactorInfo
    {
        public string AccountName { get; set; }

        public TwoFactorAuthenticationType AuthenticationType { get; set; }

        public string Key { get; set; }

        public string ValidationCode { get; set; }
    }
}
