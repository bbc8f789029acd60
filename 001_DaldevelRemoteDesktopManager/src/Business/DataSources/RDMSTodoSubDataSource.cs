namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The to-do part of a server data source.
    /// </summary>
    public class RDMSTodoSubDataSource : TodoSubDataSource
    {
    }
}
