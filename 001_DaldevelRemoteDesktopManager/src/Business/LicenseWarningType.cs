namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What is wrong with the licence of the program or with a licence of the server.
    /// </summary>
    public enum LicenseWarningType
    {
        Invalid,
        ExpiringSoon,
        Expiring,
        Expired,
    }
}
