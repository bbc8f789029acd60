namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The information pages of entries.
    /// </summary>
    public class InformationSubDataSource : SubDataSource
    {
    }
}
