using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The security settings of an entry.
    /// </summary>
    [Serializable]
    public class SecurityConnection
    {
        /// <summary>
        /// Whether the document of the entry is kept in the offline copy of the data source.
        /// </summary>
        public SynchronizeDocumentToOfflineMode SynchronizeDocumentToOfflineMode { get; set; }
    }
}
