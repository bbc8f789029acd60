using System.Collections.Concurrent;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Values the user typed for this run of the program only (a password kept in memory rather
    /// than saved), by field ID. They are lost when the program ends.
    /// </summary>
    static partial class InMemoryFieldManager
    {
        private static readonly ConcurrentDictionary<string, string> Fields = new ConcurrentDictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        internal static bool InMemoryFieldExists(string id) => Fields.ContainsKey(id);

        internal static void ClearInMemoryField(string id) => Fields.TryRemove(id, out _);
    }
}
