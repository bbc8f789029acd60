namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The offline cache of a data source.
    /// </summary>
    public class OfflineSubDataSource : SubDataSource
    {
        /// <summary>
        /// Set while the offline cache is locked by its password.
        /// </summary>
        public bool IsLocked { get; set; }
    }
}
