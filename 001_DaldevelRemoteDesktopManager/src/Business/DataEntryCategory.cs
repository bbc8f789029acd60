namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The group a data entry type is listed under.
    /// </summary>
    public enum DataEntryCategory
    {
        Unknown,
        Company,
        Additional,
        Wallet,
        PasswordAccount,
        Other,
    }
}
