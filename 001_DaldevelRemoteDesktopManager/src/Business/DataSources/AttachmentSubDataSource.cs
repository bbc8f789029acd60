using System;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The files attached to entries. Not supported unless a data source says so.
    /// </summary>
    public class AttachmentSubDataSource : SubDataSource
    {
        public virtual bool IsPrivateAttachmentSupported => false;

        public virtual bool IsSupported => false;

        /// <summary>
        /// The content of the attachment; null when the data source keeps none.
        /// </summary>
        public virtual byte[] GetDocument(AttachmentItem attachmentItem, bool officeCacheSync = false) => null;

        /// <summary>
        /// The private attachment of this kind of the entry; null when there is none.
        /// </summary>
        public virtual AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType, bool officeCacheSync = false) => null;

        public virtual bool IsAttachmentHistorySupported => false;

        public virtual bool IsUpdateSupported => false;

        public virtual void DeleteAttachment(AttachmentItem attachmentItem) => throw new NotSupportedException();

        /// <summary>
        /// Deletes all the attachments of the entry, within <paramref name="transaction"/> where the
        /// data source has transactions.
        /// </summary>
        public virtual void DeleteAttachments(Connection connection, object transaction) => throw new NotSupportedException();

        public virtual SortableBindingList<AttachmentItem> GetAttachments(Connection connection) => new SortableBindingList<AttachmentItem>();

        public virtual AttachmentItem GetLastPrivateAttachment(Connection connection, string privateSubType) => null;

        public virtual SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType) => new SortableBindingList<AttachmentItem>();

        public virtual void SaveAttachment(AttachmentItem attachmentItem) => throw new NotSupportedException();

        public virtual void SaveAttachment(AttachmentItem attachmentItem, string fileName, byte[] data) => throw new NotSupportedException();

        /// <summary>
        /// Replaces the file of the attachment with the one at <paramref name="attachmentPath"/>.
        /// </summary>
        public virtual void UpdateAttachment(AttachmentItem attachmentItem, string filename, byte[] nullableBytes, string attachmentPath) => throw new NotSupportedException();

        /// <summary>
        /// The file kept for a document entry; null when none is kept.
        /// </summary>
        public virtual byte[] GetDocumentData(Connection connection) => null;

        /// <summary>
        /// Keeps the file of a document entry; false when the data source keeps no files.
        /// </summary>
        public virtual bool SaveDocumentData(Connection connection, byte[] data) => false;
    }
}
