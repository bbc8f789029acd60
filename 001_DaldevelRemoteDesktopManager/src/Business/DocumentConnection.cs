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
        /// Users who may run actions on the entry may save the document to a file.
        /// </summary>
        public bool AllowExport { get; set; } = true;

        /// <summary>
        /// Every user may save the document to a file, whatever their rights.
        /// </summary>
        public bool AllowExportForEveryone { get; set; }
    }
}
