using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A vault of a server: a set of entries with its own permissions.
    /// </summary>
    [Serializable]
    public class RepositoryEntity
    {
        public string Description { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The user may keep the vault offline.
        /// </summary>
        public bool IsAllowedOffline { get; set; }

        /// <summary>
        /// The vault as the server described it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public object Tag { get; set; }
    }
}
