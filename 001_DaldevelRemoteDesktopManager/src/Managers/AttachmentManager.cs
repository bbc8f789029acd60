using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The files the current data source keeps for its entries.
    /// </summary>
    static partial class AttachmentManager
    {
        internal static bool IsSupported => DataSourceService.DataSource?.Attachment.IsSupported ?? false;

        /// <summary>
        /// Whether the user may see the files of the entry.
        /// </summary>
        internal static bool CanView(Connection connection) => IsSupported && SecurityRoleManager.HasAccess(connection, SecurityRoleRight.View);

        internal static byte[] GetDocumentData(Connection connection) => DataSourceService.DataSource?.Attachment.GetDocumentData(connection);

        internal static bool SaveDocumentData(Connection connection, byte[] data) => DataSourceService.DataSource?.Attachment.SaveDocumentData(connection, data) ?? false;
    }
}
