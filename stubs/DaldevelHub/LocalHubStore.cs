// Stand-in for the Hub vault service: the data of one local hub, kept in a JSON file per hub address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Kernel;
using Newtonsoft.Json;

namespace Daldevel.Hub.Clients
{
    /// <summary>
    /// The data of the local hub at one address, kept in
    /// <c>$XDG_DATA_HOME/Client/LocalHub/&lt;host&gt;/store.json</c>, the attached files beside it in
    /// <c>files/</c>. The address is normalised: scheme, case and a closing "/" do not count. Each
    /// call reads the file, works on it and, when it changed something, writes it back whole
    /// (a new file moved over the old one), under one lock per hub.
    /// </summary>
    public class LocalHubStore
    {
        private static readonly Dictionary<string, LocalHubStore> Stores = new Dictionary<string, LocalHubStore>();

        private readonly object fileLock = new object();

        private LocalHubStore(string directory)
        {
            this.Directory = directory;
        }

        public string Directory { get; }

        public string FileName => Path.Combine(this.Directory, "store.json");

        public string FilesDirectory => System.IO.Directory.CreateDirectory(Path.Combine(this.Directory, "files")).FullName;

        public static LocalHubStore ForAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                throw new LocalHubException(400, "No hub address is set.");
            }

            var name = address.Trim().ToLowerInvariant();
            var scheme = name.IndexOf("://", StringComparison.Ordinal);
            name = (scheme >= 0 ? name.Substring(scheme + 3) : name).TrimEnd('/');
            name = new string(name.Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' ? c : '_').ToArray());
            var directory = Path.Combine(FileService.LocalApplicationDirectory, "LocalHub", name);

            lock (Stores)
            {
                if (!Stores.TryGetValue(directory, out var store))
                {
                    store = new LocalHubStore(directory);
                    Stores.Add(directory, store);
                }

                return store;
            }
        }

        /// <summary>
        /// Runs <paramref name="work"/> on the data of the hub; saves the data when it says it
        /// changed them.
        /// </summary>
        public T Work<T>(Func<HubData, (T Result, bool Changed)> work)
        {
            lock (this.fileLock)
            {
                var data = File.Exists(this.FileName)
                    ? JsonConvert.DeserializeObject<HubData>(File.ReadAllText(this.FileName), LocalHubServer.JsonSettings)
                    : new HubData();
                var (result, changed) = work(data);

                if (changed)
                {
                    System.IO.Directory.CreateDirectory(this.Directory);
                    var temporary = this.FileName + ".new";
                    File.WriteAllText(temporary, JsonConvert.SerializeObject(data, Formatting.Indented, LocalHubServer.JsonSettings));
                    File.Move(temporary, this.FileName, true);
                }

                return result;
            }
        }

        /// <summary>
        /// Everything a local hub holds.
        /// </summary>
        public class HubData
        {
            public List<UserOverride> Overrides { get; set; } = new List<UserOverride>();

            public List<HubMember> Members { get; set; } = new List<HubMember>();

            public List<PasswordTemplate> PasswordTemplates { get; set; } = new List<PasswordTemplate>();

            public List<UserRecent> Recents { get; set; } = new List<UserRecent>();

            /// <summary>
            /// Renewed when users or vaults change.
            /// </summary>
            public Guid SystemId { get; set; } = Guid.NewGuid();

            public List<EntryTemplate> Templates { get; set; } = new List<EntryTemplate>();

            public List<HubVault> Vaults { get; set; } = new List<HubVault>();
        }

        /// <summary>
        /// An account of the sign-in service that joined the hub, with the hub key encrypted to
        /// the account's public key.
        /// </summary>
        public class HubMember
        {
            public Audit Audit { get; set; }

            public bool CanAccessOffline { get; set; }

            public string Email { get; set; }

            public string EncryptedHubKey { get; set; }

            public Guid Id { get; set; }

            public bool IsAdministrator { get; set; }

            public bool IsEnabled { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// The member's private vault.
            /// </summary>
            public Guid VaultId { get; set; }
        }

        public class HubVault
        {
            public List<StoredEntry> DeletedEntries { get; set; } = new List<StoredEntry>();

            public string Description { get; set; }

            public List<StoredEntry> Entries { get; set; } = new List<StoredEntry>();

            public Guid Id { get; set; }

            public List<StoredLog> Logs { get; set; } = new List<StoredLog>();

            public string Name { get; set; }

            public List<OpenedEntry> OpenEntries { get; set; } = new List<OpenedEntry>();

            /// <summary>
            /// The member whose private vault this is; empty for a shared vault.
            /// </summary>
            public Guid OwnerId { get; set; }

            public VaultState State { get; set; }

            /// <summary>
            /// Raised at each change of the vault.
            /// </summary>
            public long Tick { get; set; }

            public VaultType Type { get; set; }

            public VaultVersion Version { get; set; } = VaultVersion.V2;
        }

        /// <summary>
        /// An entry with its keys, its earlier versions (each with the keys it had), its
        /// attachments, handbook pages and state.
        /// </summary>
        public class StoredEntry
        {
            public List<StoredAttachment> Attachments { get; set; } = new List<StoredAttachment>();

            public Guid DeletedBy { get; set; }

            public DateTime DeletedDate { get; set; }

            public Entry Entry { get; set; }

            public List<StoredPage> HandbookPages { get; set; } = new List<StoredPage>();

            public List<Entry> History { get; set; } = new List<Entry>();

            public EntryState State { get; set; }
        }

        public class StoredAttachment
        {
            public Attachment Attachment { get; set; }

            public Guid FileId { get; set; }
        }

        public class StoredLog
        {
            public Guid EntryId { get; set; }

            public Log Log { get; set; }
        }

        /// <summary>
        /// A handbook page: every version of it, the last one current.
        /// </summary>
        public class StoredPage
        {
            public Guid Id { get; set; }

            public List<HandbookPageHistory> Versions { get; set; } = new List<HandbookPageHistory>();
        }

        public class UserOverride
        {
            public EntryOverride Override { get; set; }

            public Guid UserId { get; set; }
        }

        public class UserRecent
        {
            public RecentEntry Recent { get; set; }

            public Guid UserId { get; set; }
        }
    }
}
