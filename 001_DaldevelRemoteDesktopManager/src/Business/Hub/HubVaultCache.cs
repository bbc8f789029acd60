using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business.Hub
{
    /// <summary>
    /// Values kept per data source and vault, safe to use from several threads.
    /// </summary>
    public class HubVaultCache<T>
    {
        private readonly ConcurrentDictionary<(Guid DataSourceID, Guid VaultID), T> values = new ConcurrentDictionary<(Guid, Guid), T>();

        /// <summary>
        /// Forgets the values of all the vaults of the data source.
        /// </summary>
        public void Clear(Guid dataSourceID)
        {
            foreach (var key in this.values.Keys.Where(k => k.DataSourceID == dataSourceID).ToArray())
            {
                this.values.TryRemove(key, out _);
            }
        }

        public bool Contains(Guid dataSourceID, Guid vaultID) => this.values.ContainsKey((dataSourceID, vaultID));

        public T Get(Guid dataSourceID, Guid vaultID) => this.values.TryGetValue((dataSourceID, vaultID), out var value) ? value : default;

        public void Remove(Guid dataSourceID, Guid vaultID) => this.values.TryRemove((dataSourceID, vaultID), out _);

        public void Set(Guid dataSourceID, Guid vaultID, T value) => this.values[(dataSourceID, vaultID)] = value;
    }
}
