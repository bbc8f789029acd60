using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class OfflineManager
    {
        /// <summary>
        /// The entries were read again from the data source: its offline cache no longer holds
        /// them and is to be written again.
        /// </summary>
        internal static void Reset(BaseConnectionDataSource dataSource)
        {
            dataSource.IsOfflineCacheDirty = true;
        }
    }
}
