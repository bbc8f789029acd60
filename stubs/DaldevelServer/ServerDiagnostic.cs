// Stand-in for the server's web API models (Daldevel.Server), written from the client's calls.
using System;
using System.Collections.Generic;

namespace Daldevel.Server.Models
{
    /// <summary>
    /// The state of a server and of its vaults, for a diagnostic report.
    /// </summary>
    public class ServerDiagnostic
    {
        public bool AllowConnectionStates { get; set; }

        public string AutoCreateGroupFilter { get; set; }

        public bool AutoCreateReadOnlyUser { get; set; }

        public string ConnectionHistoryVersion { get; set; }

        public string ConnectionProtocol { get; set; }

        public string ConnectionServerVersion { get; set; }

        public string DBVersion { get; set; }

        public long EntriesSize { get; set; }

        public List<RepositoryDiagnostic> Repositories { get; set; }

        public int RepositoryCount { get; set; }

        public long SettingsSize { get; set; }

        public string ServerDescription { get; set; }

        public string ServerName { get; set; }

        public string ServerVersion { get; set; }

        public long UserSpecificSettingsSize { get; set; }
    }

    /// <summary>
    /// The count of each kind of entry in one vault.
    /// </summary>
    public class RepositoryDiagnostic
    {
        public int ContactCount { get; set; }

        public int CredentialCount { get; set; }

        public int CustomImageCount { get; set; }

        public int DataEntryCount { get; set; }

        public int DocumentCount { get; set; }

        public int EntryCount { get; set; }

        public int GroupCount { get; set; }

        public int ItemCount { get; set; }

        public Guid RepositoryId { get; set; }

        public string RepositoryName { get; set; }

        public int RTFNoteCount { get; set; }

        public int SessionCount { get; set; }

        public int SessionToolCount { get; set; }

        public int SubConnectionCount { get; set; }

        public int VirtualFolderCount { get; set; }
    }
}
