namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The handbook pages of the entries of a Hub.
    /// </summary>
    public class HubHandbookSubDataSource : HandbookSubDataSource
    {
    }
}
