namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who checks a second factor: the server or the program for a data source.
    /// </summary>
    public enum TwoFactorUsageMode
    {
        Server,
        ConnectionDataSource,
    }
}
