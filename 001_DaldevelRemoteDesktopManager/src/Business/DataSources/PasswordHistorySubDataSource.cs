namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The earlier passwords of entries.
    /// </summary>
    public class PasswordHistorySubDataSource : SubDataSource
    {
    }
}
