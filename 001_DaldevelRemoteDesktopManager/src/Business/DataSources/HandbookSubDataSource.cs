namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The handbook pages of entries.
    /// </summary>
    public class HandbookSubDataSource : SubDataSource
    {
    }
}
