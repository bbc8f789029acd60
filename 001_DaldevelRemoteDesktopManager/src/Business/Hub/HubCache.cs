/*
 * Keeps one value per data source ID in a concurrent dictionary, so calls from several threads
 * need no lock.
 */
using System;
using System.Collections.Concurrent;

namespace Daldevel.RemoteDesktopManager.Business.Hub
{
    /// <summary>
    /// Values kept per data source, safe to use from several threads.
    /// </summary>
    public class HubCache<T>
    {
        private readonly ConcurrentDictionary<Guid, T> values = new ConcurrentDictionary<Guid, T>();

        public bool Contains(Guid dataSourceID) => this.values.ContainsKey(dataSourceID);

        /// <summary>
        /// A missing ID gives default(T), the same as a stored default, so only Contains tells the
        /// two apart.
        /// </summary>
        public T Get(Guid dataSourceID) => this.values.TryGetValue(dataSourceID, out var value) ? value : default;

        public void Remove(Guid dataSourceID) => this.values.TryRemove(dataSourceID, out _);

        /// <summary>
        /// Adds a new ID or overwrites the value already kept for it.
        /// </summary>
        public void Set(Guid dataSourceID, T value) => this.values[dataSourceID] = value;
    }
}
