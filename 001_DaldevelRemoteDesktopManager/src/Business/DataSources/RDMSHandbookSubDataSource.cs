namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The handbook part of a server data source.
    /// </summary>
    public class RDMSHandbookSubDataSource : HandbookSubDataSource
    {
    }
}
