using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// What a server sends when a vault is opened: the data source settings and, unless the
    /// client's cache is current, the entries of the vault.
    /// </summary>
    [Serializable]
    public class DataSourceSettingsEntity
    {
        public string ConnectionCacheID { get; set; }

        public ConnectionInfoEntity[] Connections { get; set; }

        /// <summary>
        /// False when only the settings were asked for.
        /// </summary>
        public bool IncludeConnections { get; set; }

        public string IntelligentCacheID { get; set; }

        /// <summary>
        /// True when the client's cached entries are current and <see cref="Connections"/> is not sent.
        /// </summary>
        public bool IsConnectionCached { get; set; }

        public RepositoryEntity Repository { get; set; }

        public string RepositoryID { get; set; }

        /// <summary>
        /// The data source settings, as XML.
        /// </summary>
        public string Settings { get; set; }

        public byte[] Version { get; set; }
    }
}
