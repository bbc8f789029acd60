namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The state part of a server data source.
    /// </summary>
    public class RDMSStateSubDataSource : StateSubDataSource
    {
    }
}
