using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The marks by which a client knows whether its cached entries of a vault are still current.
    /// </summary>
    [Serializable]
    public class ConnectionCacheValuesEntity
    {
        public string ConnectionCacheID { get; set; }

        public string IntelligentCacheID { get; set; }

        /// <summary>
        /// The version of the newest change in the vault, 8 bytes.
        /// </summary>
        public byte[] Version { get; set; }
    }
}
