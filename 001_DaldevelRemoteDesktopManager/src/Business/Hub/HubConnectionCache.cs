using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business.Hub
{
    /// <summary>
    /// Values kept per data source, vault and entry, safe to use from several threads.
    /// </summary>
    public class HubConnectionCache<T>
    {
        private readonly ConcurrentDictionary<(Guid DataSourceID, Guid VaultID, Guid ConnectionID), T> values = new ConcurrentDictionary<(Guid, Guid, Guid), T>();

        /// <summary>
        /// Forgets the values of all the entries of the data source.
        /// </summary>
        public void Clear(Guid dataSourceID)
        {
            foreach (var key in this.values.Keys.Where(k => k.DataSourceID == dataSourceID).ToArray())
            {
                this.values.TryRemove(key, out _);
            }
        }

        public bool Contains(Guid dataSourceID, Guid vaultID, Guid connectionID) => this.values.ContainsKey((dataSourceID, vaultID, connectionID));

        public T Get(Guid dataSourceID, Guid vaultID, Guid connectionID) => this.values.TryGetValue((dataSourceID, vaultID, connectionID), out var value) ? value : default;

        public void Set(Guid dataSourceID, Guid vaultID, Guid connectionID, T value) => this.values[(dataSourceID, vaultID, connectionID)] = value;
    }
}
