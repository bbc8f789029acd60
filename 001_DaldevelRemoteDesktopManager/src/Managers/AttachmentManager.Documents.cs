using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The attachments of entries.
    /// </summary>
    static partial class AttachmentManager
    {
        /// <summary>
        /// The content of the entry's private attachment of this kind; null when there is none.
        /// </summary>
        internal static byte[] ExportToBytesEmbeddedAttachment(ConnectionEngine engine, string connectionID, PrivateAttachmentType privateSubType, bool officeCacheSync)
        {
            var attachments = engine.DataSource.Attachment;
            var item = attachments.GetEmbeddedAttachment(connectionID, privateSubType, officeCacheSync);
            return item == null ? null : attachments.GetDocument(item, officeCacheSync);
        }
    }
}
