/*
 * Counts documents, offline documents and forced-offline documents, and totals the offline bytes;
 * ResetDocuments sets all four counters back to zero.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public class OfflineStats
    {
        public int DocumentCount { get; set; }
        public int DocumentOfflineCount { get; set; }
        public int DocumentOfflineForceCount { get; set; }
        public long DocumentOfflineTotalBytes { get; set; }

        public void ResetDocuments()
        {
            this.DocumentCount = 0;
            this.DocumentOfflineCount = 0;
            this.DocumentOfflineForceCount = 0;
            this.DocumentOfflineTotalBytes = 0;
        }
    }
}
