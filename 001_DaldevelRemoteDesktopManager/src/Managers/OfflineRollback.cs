/*
 * Holds a read-only snapshot of an offline engine's cached state: its connection engine, version
 * bytes, private connection cache and cache IDs, and user overrides with their hashes. Every
 * property has a private setter, so only the constructor fills the snapshot.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public class OfflineRollback
    {
        public OfflineRollback(BaseOfflineEngine offlineEngine)
        {
            this.OfflineEngine = offlineEngine;

            // A null engine yields a snapshot in which every property stays null.
            if(offlineEngine == null)
            {
                return;
            }

            this.Engine = offlineEngine.DataSource.Engine;

            this.Version = offlineEngine.Version;
            this.PrivateConnections = offlineEngine.PrivateConnections;
            // The engine's PrivateConnectionCacheID values are stored under the PrivateVaultCache
            // names.
            this.PrivateVaultCacheID = offlineEngine.PrivateConnectionCacheID;
            this.PrivateVaultCacheIDOriginal = offlineEngine.PrivateConnectionCacheIDOriginal;
            this.UserOverrides = offlineEngine.UserOverrides;
            this.UserOverridesHash = offlineEngine.UserOverridesHash;
            this.UserOverridesHashOriginal = offlineEngine.UserOverridesHashOriginal;
        }

        public ConnectionEngine Engine { get; private set; }
        public BaseOfflineEngine OfflineEngine { get; private set; }
        public string PrivateConnections { get; private set; }
        public string PrivateVaultCacheID { get; private set; }
        public string PrivateVaultCacheIDOriginal { get; private set; }
        public string UserOverrides { get; private set; }
        public string UserOverridesHash { get; private set; }
        public string UserOverridesHashOriginal { get; private set; }
        public byte[] Version { get; private set; }
    }
}
