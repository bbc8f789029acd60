namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The log part of a server data source.
    /// </summary>
    public class RDMSLogSubDataSource : LogSubDataSource
    {
    }
}
