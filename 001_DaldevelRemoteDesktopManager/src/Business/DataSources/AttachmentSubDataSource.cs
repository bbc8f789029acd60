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
        /// The file kept for a document entry; null when none is kept.
        /// </summary>
        public virtual byte[] GetDocumentData(Connection connection) => null;

        /// <summary>
        /// Keeps the file of a document entry; false when the data source keeps no files.
        /// </summary>
        public virtual bool SaveDocumentData(Connection connection, byte[] data) => false;
    }
}
