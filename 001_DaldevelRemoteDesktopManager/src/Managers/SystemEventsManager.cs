using System;
using System.Collections.Concurrent;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Keeps, per data source, how far the local clock is from its server's.
    /// </summary>
    static class SystemEventsManager
    {
        private static readonly ConcurrentDictionary<Guid, TimeSpan> TimeOffsets = new ConcurrentDictionary<Guid, TimeSpan>();

        internal static TimeSpan? GetTimeOffset(Guid dataSourceID)
            => TimeOffsets.TryGetValue(dataSourceID, out var offset) ? offset : (TimeSpan?)null;

        internal static void SetTimeOffset(Guid dataSourceID, TimeSpan offset) => TimeOffsets[dataSourceID] = offset;
    }
}
