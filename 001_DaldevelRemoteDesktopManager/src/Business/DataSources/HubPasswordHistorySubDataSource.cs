namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The earlier passwords of the entries of a Hub, from their versions.
    /// </summary>
    public class HubPasswordHistorySubDataSource : PasswordHistorySubDataSource
    {
    }
}
