namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The information part of a server data source.
    /// </summary>
    public class RDMSInformationSubDataSource : InformationSubDataSource
    {
    }
}
