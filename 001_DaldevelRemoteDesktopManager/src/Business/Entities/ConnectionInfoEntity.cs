using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// An entry as a server keeps it: its saved form, encrypted, with the facts the server needs.
    /// </summary>
    [Serializable]
    public class ConnectionInfoEntity
    {
        public int AttachmentCount { get; set; }

        public int AttachmentPrivateCount { get; set; }

        /// <summary>
        /// The saved form of the entry, encrypted by the data source; empty for a removed entry.
        /// </summary>
        public string Data { get; set; }

        public int HandbookCount { get; set; }

        public Guid ID { get; set; }

        public IntelligentCacheAction IntelligentCacheAction { get; set; }

        public bool IsPrivate { get; set; }

        public ConnectionMetaDataEntity MetaData { get; set; } = new ConnectionMetaDataEntity();

        public Guid? RepositoryID { get; set; }

        public Guid SecurityGroup { get; set; }

        public int TodoOpenCount { get; set; }
    }
}
