namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The entries the user of a Hub opened last.
    /// </summary>
    public class HubMRUSubDataSource : MRUSubDataSource
    {
    }
}
