namespace Daldevel.RemoteDesktopManager.Business.Statistics
{
    /// <summary>
    /// How many entries of each family an engine holds.
    /// </summary>
    public class ConnectionEngineStats
    {
        public int CertificateCount { get; set; }

        public int ContactCount { get; set; }

        public int CredentialCount { get; set; }

        public int DataEntryCount { get; set; }

        public int DocumentCount { get; set; }

        /// <summary>
        /// Every entry but the folders and the root.
        /// </summary>
        public int EntryCount { get; set; }

        public int GroupCount { get; set; }

        /// <summary>
        /// The entries that open a session, synchronizers and VPNs included.
        /// </summary>
        public int SessionCount { get; set; }

        public int SessionScriptToolCount { get; set; }

        public int SubConnectionCount { get; set; }

        public int SynchronizerCount { get; set; }

        public int VPNCount { get; set; }
    }
}
