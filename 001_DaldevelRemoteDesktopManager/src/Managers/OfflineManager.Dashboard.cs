using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class OfflineManager
    {
        /// <summary>
        /// Offline, a document opens only from the content its offline cache keeps.
        /// </summary>
        internal static bool CanOpenDocumentInOfflineMode(Connection connection, ConnectionEngine engine)
            => connection != null && engine != null && connection.OfflineEmbeddedDataInfo?.Data?.Length > 0;
    }
}
