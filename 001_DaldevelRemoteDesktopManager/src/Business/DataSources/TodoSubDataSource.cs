namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The to-do items of entries.
    /// </summary>
    public class TodoSubDataSource : SubDataSource
    {
    }
}
