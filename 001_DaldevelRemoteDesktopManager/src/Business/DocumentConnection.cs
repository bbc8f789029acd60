using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a document entry: its kind.
    /// </summary>
    [Serializable]
    public class DocumentConnection
    {
        public string ConnectionSubType { get; set; }

        public DocumentConnectionType DocumentType { get; set; }

        public DocumentDataMode DocumentDataMode { get; set; }

        /// <summary>
        /// The size of the document in bytes; -1 when it is not known.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// The allowed preview of a rich text document in the dashboard.
        /// </summary>
        public bool AllowPreview { get; set; }

        /// <summary>
        /// The content of a document kept in the entry.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// The ID the content of an edited document is kept under.
        /// </summary>
        public string EmbeddedDataID { get; set; }

        /// <summary>
        /// The file name of an embedded document, the path of a linked file, or the address of a
        /// web document.
        /// </summary>
        public string Filename { get; set; }

        public PDFViewerType PDFViewer { get; set; }

        /// <summary>
        /// A web document is fetched with the user's default network credentials.
        /// </summary>
        public bool UseWebDefaultCredentials { get; set; }

        /// <summary>
        /// Users who may run actions on the entry may save the document to a file.
        /// </summary>
        public bool AllowExport { get; set; } = true;

        /// <summary>
        /// Every user may save the document to a file, whatever their rights.
        /// </summary>
        public bool AllowExportForEveryone { get; set; }
    }
}
