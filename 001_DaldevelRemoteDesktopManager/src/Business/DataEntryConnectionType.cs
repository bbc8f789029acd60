namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of data entries. Names of the same kind share one value.
    /// </summary>
    public enum DataEntryConnectionType
    {
        Normal,
        Username,
        Alarm,
        Bank,
        Credential,
        CreditCard,
        CryptoColdStorage,
        DoorEntryCode,
        EmailAccount,
        Network,
        Other,
        Passport,
        SafeDeposit,
        SecureNote,
        Note = SecureNote,
        SecurityToken,
        Sessions,
        Software,
        UserInterface,
        VMWare,
        VPS,
        WalletDriverLicense,
        WalletMembership,
        WalletSocialSecurityNumber,
        Web,
        WebCredential = Web,
        Wifi,
    }
}
