namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The entries each user opened last.
    /// </summary>
    public class MRUSubDataSource : SubDataSource
    {
    }
}
