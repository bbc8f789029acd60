namespace Daldevel.RemoteDesktopManager.Business
{
    using System.Collections.Generic;

    /// <summary>
    /// Helper for Beyond Trust password safe PSM client from external application.
    /// </summary>
    public static class BeyondTrustPasswordSafeConsoleHelper
    {
        /// <summary>
        /// Readers keyed by id; each is handed out once and then removed.
        /// </summary>
        private static readonly Dictionary<string, BeyondTrustPasswordSafeConsoleReader> opened = new Dictionary<string, BeyondTrustPasswordSafeConsoleReader>(); 
        
        /// <summary>
        /// Add a reader for BeyondTrust password.
        /// It's to be used by Beyond Trust PMP plugin.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="reader">The reader to add to the dictionnary.</param>
        public static void AddReader(string id, BeyondTrustPasswordSafeConsoleReader reader)
        {
            // The first reader added for an id wins; later adds with the same id are ignored.
            if (opened.ContainsKey(id))
            {
                return;
            }

            opened.Add(id, reader);
        }

        /// <summary>
        /// Gets and remove the reader for BeyondTrust password.
        /// It's to be used by Beyond Trust PMP plugin.
        /// </summary>
        /// <param name="id">The id.</param>
        public static BeyondTrustPasswordSafeConsoleReader GetAndRemoveReader(string id)
        {
            // Returns null for an unknown id; a successful call removes the entry, so a second
            // call with the same id returns null.
            if (!opened.ContainsKey(id))
            {
                return null;
            }

            BeyondTrustPasswordSafeConsoleReader entry;

            if (!opened.TryGetValue(id, out entry))
            {
                return null;
            }

            opened.Remove(id);

            return entry;
        }
    }
}
