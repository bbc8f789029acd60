namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The overrides each user makes to entries.
    /// </summary>
    public class ConnectionOverrideSubDataSource : SubDataSource
    {
    }
}
