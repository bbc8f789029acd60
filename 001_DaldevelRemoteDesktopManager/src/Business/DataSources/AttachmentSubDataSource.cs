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
    }
}
