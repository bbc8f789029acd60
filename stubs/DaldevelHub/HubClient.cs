// Stand-in for the Hub vault service client (Daldevel.Hub.Clients): sends each call through the given HttpClient to the local hub of LocalHubServer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Daldevel.Hub.Clients
{
    /// <summary>
    /// The calls of the Hub vault service. Each call is posted, with its arguments as a JSON array,
    /// through the HttpClient the program gives (so its handlers add the bearer token and the
    /// platform header) to the local hub running in this process, which keeps one store per
    /// base URL. An error status comes back as an <see cref="ApiException"/>.
    /// </summary>
    public class HubClient
    {
        private readonly string baseUrl;

        private readonly HttpClient httpClient;

        public HubClient(string baseUrl, HttpClient httpClient)
        {
            this.baseUrl = baseUrl;
            this.httpClient = httpClient;
        }

        public void DeleteAllEntryState(Guid vaultId, Guid entryId) => this.Call(nameof(DeleteAllEntryState), vaultId, entryId);

        public void DeleteAttachment(Guid vaultId, Guid entryId, Guid attachmentId) => this.Call(nameof(DeleteAttachment), vaultId, entryId, attachmentId);

        public void DeleteEntry(Guid vaultId, Guid entryId) => this.Call(nameof(DeleteEntry), vaultId, entryId);

        public SwaggerResponse DeleteEntryHistory(Guid vaultId, Guid entryId) => this.CallForStatus(nameof(DeleteEntryHistory), vaultId, entryId);

        public void DeleteEntryTemplate(Guid templateId) => this.Call(nameof(DeleteEntryTemplate), templateId);

        public void DeleteHandbookPage(Guid vaultId, Guid entryId, Guid pageId) => this.Call(nameof(DeleteHandbookPage), vaultId, entryId, pageId);

        public void DeleteHandbookPageHistory(Guid vaultId, Guid entryId, Guid pageId, int version) => this.Call(nameof(DeleteHandbookPageHistory), vaultId, entryId, pageId, version);

        public void DeleteOpenEntry(Guid openedEntryId) => this.Call(nameof(DeleteOpenEntry), openedEntryId);

        public void DeletePasswordTemplate(Guid templateId) => this.Call(nameof(DeletePasswordTemplate), templateId);

        public void DeleteUserEntryOverride(Guid userId, Guid vaultId, Guid entryId) => this.Call(nameof(DeleteUserEntryOverride), userId, vaultId, entryId);

        public void DeleteUserRecentEntries(Guid userId) => this.Call(nameof(DeleteUserRecentEntries), userId);

        /// <summary>
        /// The encrypted file; its key, encrypted with the hub key, is in the "data-key" header.
        /// </summary>
        public FileResponse GetAttachmentFile(Guid vaultId, Guid entryId, Guid attachmentId)
        {
            var response = this.Send(nameof(GetAttachmentFile), vaultId, entryId, attachmentId);
            var headers = response.Headers.Concat(response.Content.Headers)
                .ToDictionary(h => h.Key.ToLowerInvariant(), h => h.Value);
            var stream = new MemoryStream(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            return new FileResponse((int)response.StatusCode, headers, stream);
        }

        public AttachmentPassword GetAttachmentPasswordKey(Guid vaultId, Guid entryId, Guid attachmentId) => this.Call<AttachmentPassword>(nameof(GetAttachmentPasswordKey), vaultId, entryId, attachmentId);

        public ICollection<Attachment> GetAttachments(Guid vaultId, Guid entryId) => this.Call<List<Attachment>>(nameof(GetAttachments), vaultId, entryId);

        public AuthenticatedUser GetCurrentUser() => this.Call<AuthenticatedUser>(nameof(GetCurrentUser));

        public ICollection<DeletedEntry> GetDeletedEntries(Guid vaultId) => this.Call<List<DeletedEntry>>(nameof(GetDeletedEntries), vaultId);

        /// <summary>
        /// The entries of a vault (those under <paramref name="parentId"/> when given), without
        /// their keys.
        /// </summary>
        public ICollection<Entry> GetEntries(Guid vaultId, Guid? parentId, long vaultVersion, Guid systemVersion) => this.Call<List<Entry>>(nameof(GetEntries), vaultId, parentId, vaultVersion, systemVersion);

        public ICollection<Entry> GetEntryHistory(Guid vaultId, Guid entryId) => this.Call<List<Entry>>(nameof(GetEntryHistory), vaultId, entryId);

        public EntryPassword GetEntryHistoryPasswordKey(Guid vaultId, Guid entryId, int version) => this.Call<EntryPassword>(nameof(GetEntryHistoryPasswordKey), vaultId, entryId, version);

        public EntrySensitive GetEntryHistorySensitiveKey(Guid vaultId, Guid entryId, int version) => this.Call<EntrySensitive>(nameof(GetEntryHistorySensitiveKey), vaultId, entryId, version);

        public Entry GetEntryHistoryVersion(Guid vaultId, Guid entryId, int version) => this.Call<Entry>(nameof(GetEntryHistoryVersion), vaultId, entryId, version);

        public ICollection<Log> GetEntryLogs(Guid vaultId, Guid entryId) => this.Call<List<Log>>(nameof(GetEntryLogs), vaultId, entryId);

        public ICollection<OpenedEntry> GetEntryOpenEntries(Guid vaultId, Guid entryId) => this.Call<List<OpenedEntry>>(nameof(GetEntryOpenEntries), vaultId, entryId);

        public EntryPassword GetEntryPasswordKey(Guid vaultId, Guid entryId) => this.Call<EntryPassword>(nameof(GetEntryPasswordKey), vaultId, entryId);

        public EntrySensitive GetEntrySensitiveKey(Guid vaultId, Guid entryId) => this.Call<EntrySensitive>(nameof(GetEntrySensitiveKey), vaultId, entryId);

        public EntryState GetEntryState(Guid vaultId, Guid entryId) => this.Call<EntryState>(nameof(GetEntryState), vaultId, entryId);

        public ICollection<EntryState> GetEntryStates(Guid vaultId) => this.Call<List<EntryState>>(nameof(GetEntryStates), vaultId);

        public ICollection<EntryTemplate> GetEntryTemplates() => this.Call<List<EntryTemplate>>(nameof(GetEntryTemplates));

        public ICollection<Group> GetGroups() => this.Call<List<Group>>(nameof(GetGroups));

        public HandbookPage GetHandbookPage(Guid vaultId, Guid entryId, Guid pageId) => this.Call<HandbookPage>(nameof(GetHandbookPage), vaultId, entryId, pageId);

        public ICollection<HandbookPageHistory> GetHandbookPageHistories(Guid vaultId, Guid entryId, Guid pageId) => this.Call<List<HandbookPageHistory>>(nameof(GetHandbookPageHistories), vaultId, entryId, pageId);

        public ICollection<HandbookPage> GetHandbookPages(Guid vaultId, Guid entryId) => this.Call<List<HandbookPage>>(nameof(GetHandbookPages), vaultId, entryId);

        public Healthz GetHealthz() => this.Call<Healthz>(nameof(GetHealthz));

        public ICollection<OpenedEntry> GetHubOpenEntries() => this.Call<List<OpenedEntry>>(nameof(GetHubOpenEntries));

        /// <summary>
        /// The entries of a vault with their keys, to be kept for offline use.
        /// </summary>
        public ICollection<Entry> GetOfflineVaultEntries(Guid vaultId, long vaultVersion, Guid systemVersion) => this.Call<List<Entry>>(nameof(GetOfflineVaultEntries), vaultId, vaultVersion, systemVersion);

        public ICollection<PasswordTemplate> GetPasswordTemplates() => this.Call<List<PasswordTemplate>>(nameof(GetPasswordTemplates));

        public ServerConfiguration GetServerConfiguration() => this.Call<ServerConfiguration>(nameof(GetServerConfiguration));

        public SystemSettings GetSystemSettings() => this.Call<SystemSettings>(nameof(GetSystemSettings));

        public TransactionStates GetTransactionStates() => this.Call<TransactionStates>(nameof(GetTransactionStates));

        public ICollection<EntryOverride> GetUserEntryOverrides(Guid userId) => this.Call<List<EntryOverride>>(nameof(GetUserEntryOverrides), userId);

        public ICollection<RecentEntry> GetUserRecentEntries(Guid userId) => this.Call<List<RecentEntry>>(nameof(GetUserRecentEntries), userId);

        public ICollection<User> GetUsers() => this.Call<List<User>>(nameof(GetUsers));

        public ICollection<UserHistory> GetUsersHistory() => this.Call<List<UserHistory>>(nameof(GetUsersHistory));

        public Vault GetVault(Guid vaultId) => this.Call<Vault>(nameof(GetVault), vaultId);

        public ICollection<Log> GetVaultLogs(Guid vaultId) => this.Call<List<Log>>(nameof(GetVaultLogs), vaultId);

        public ICollection<OpenedEntry> GetVaultOpenEntries(Guid vaultId) => this.Call<List<OpenedEntry>>(nameof(GetVaultOpenEntries), vaultId);

        public ICollection<Vault> GetVaults() => this.Call<List<Vault>>(nameof(GetVaults));

        public SwaggerResponse Login() => this.CallForStatus(nameof(Login));

        public MigrateResult MigrateManyEntries(MigrateRequest request) => this.Call<MigrateResult>(nameof(MigrateManyEntries), request);

        public void MoveEntry(MoveRequest request) => this.Call(nameof(MoveEntry), request);

        public AuthenticationResult PreLogin() => this.Call<AuthenticationResult>(nameof(PreLogin));

        /// <summary>
        /// Saves the attachment; an empty <paramref name="body"/> keeps the file already sent.
        /// </summary>
        public void PutAttachment(Guid vaultId, Guid entryId, Guid attachmentId, Attachment attachment, byte[] body) => this.Call(nameof(PutAttachment), vaultId, entryId, attachmentId, attachment, body);

        public Entry PutEntry(Guid vaultId, Guid entryId, Entry entry) => this.Call<Entry>(nameof(PutEntry), vaultId, entryId, entry);

        public void PutEntryStateCheckin(Guid vaultId, Guid entryId) => this.Call(nameof(PutEntryStateCheckin), vaultId, entryId);

        public void PutEntryStateCheckout(Guid vaultId, Guid entryId, EntryState state) => this.Call(nameof(PutEntryStateCheckout), vaultId, entryId, state);

        public void PutEntryStateClose(Guid vaultId, Guid entryId) => this.Call(nameof(PutEntryStateClose), vaultId, entryId);

        public void PutEntryStateLock(Guid vaultId, Guid entryId, EntryState state) => this.Call(nameof(PutEntryStateLock), vaultId, entryId, state);

        public void PutEntryStateOpen(Guid vaultId, Guid entryId) => this.Call(nameof(PutEntryStateOpen), vaultId, entryId);

        public void PutEntryStateUnlock(Guid vaultId, Guid entryId) => this.Call(nameof(PutEntryStateUnlock), vaultId, entryId);

        public void PutEntryTemplate(Guid templateId, EntryTemplate template) => this.Call(nameof(PutEntryTemplate), templateId, template);

        public void PutHandbookPage(Guid vaultId, Guid entryId, Guid pageId, HandbookPage page) => this.Call(nameof(PutHandbookPage), vaultId, entryId, pageId, page);

        public void PutOpenEntry(Guid openedEntryId, OpenedEntry openedEntry) => this.Call(nameof(PutOpenEntry), openedEntryId, openedEntry);

        public void PutPasswordTemplate(Guid templateId, PasswordTemplate template) => this.Call(nameof(PutPasswordTemplate), templateId, template);

        public void PutUserEntryOverride(Guid userId, Guid vaultId, Guid entryId, EntryOverride entryOverride) => this.Call(nameof(PutUserEntryOverride), userId, vaultId, entryId, entryOverride);

        public void PutUserRecentEntries(Guid userId, RecentEntry recentEntry) => this.Call(nameof(PutUserRecentEntries), userId, recentEntry);

        public SwaggerResponse RestoreDeletedEntry(Guid vaultId, Guid entryId) => this.CallForStatus(nameof(RestoreDeletedEntry), vaultId, entryId);

        public void RestoreEntry(Guid vaultId, Guid entryId, int version) => this.Call(nameof(RestoreEntry), vaultId, entryId, version);

        private void Call(string operation, params object[] arguments) => this.Send(operation, arguments).Dispose();

        private T Call<T>(string operation, params object[] arguments)
        {
            using var response = this.Send(operation, arguments);
            var json = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            return JsonConvert.DeserializeObject<T>(json, LocalHubServer.JsonSettings);
        }

        private SwaggerResponse CallForStatus(string operation, params object[] arguments)
        {
            using var response = this.Send(operation, arguments);
            return new SwaggerResponse((int)response.StatusCode);
        }

        /// <summary>
        /// Sends on a pool thread, so a caller on the GTK thread does not wait on its own loop.
        /// </summary>
        private HttpResponseMessage Send(string operation, params object[] arguments)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, LocalHubServer.GetAddress("hub", operation))
            {
                Content = new StringContent(JsonConvert.SerializeObject(arguments, LocalHubServer.JsonSettings), Encoding.UTF8, "application/json"),
            };
            request.Headers.Add(LocalHubServer.BaseUrlHeader, this.baseUrl ?? string.Empty);

            var response = Task.Run(() => this.httpClient.SendAsync(request)).GetAwaiter().GetResult();

            if (response.IsSuccessStatusCode)
            {
                return response;
            }

            using (response)
            {
                var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                var headers = response.Headers.ToDictionary(h => h.Key, h => h.Value);
                throw new ApiException("The hub refused " + operation + ".", (int)response.StatusCode, body, headers, null);
            }
        }
    }
}
