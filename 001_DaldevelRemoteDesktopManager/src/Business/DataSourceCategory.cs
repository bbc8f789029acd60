namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where a data source keeps its entries: on this computer or shared from a server.
    /// </summary>
    public enum DataSourceCategory
    {
        Local,
        Roaming,
    }
}
