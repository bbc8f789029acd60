using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through; the descriptor array comes from DocumentTypeService.
    /// </summary>
    static class DocumentTypeManager
    {
        internal static DocumentTypeDescriptor[] Descriptors => DocumentTypeService.Descriptors;

        /// <summary>
        /// A document kept in the entry and larger than the data source lets offline copies be is
        /// not kept offline: the user is told, and false is returned.
        /// </summary>
        internal static bool CheckForOfflineSyncMaxFileSize(Connection documentConnection, DocumentDataMode documentDataMode, SynchronizeDocumentToOfflineMode synchronizeMode)
        {
            var maxSize = ConnectionManager.DataSourceSettings.OfflineDocumentMaxFileSizeByte;
            if (documentDataMode != DocumentDataMode.Embedded || synchronizeMode == SynchronizeDocumentToOfflineMode.Disabled || maxSize <= 0 || documentConnection.Document.Size <= maxSize)
            {
                return true;
            }

            UIService.ShowWarningMessage(string.Format(Properties.MsgResources.TheDocumentIsTooLargeToBeKeptOffline, FileService.GetFileSizeInMB(maxSize) + " MB"));
            return false;
        }
    }
}
