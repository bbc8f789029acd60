// Stand-in for the Hub vault service: the calls of the local hub, worked on the data of one hub for the signed-in account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.Cryptography;
using Newtonsoft.Json;
using static Daldevel.Hub.Clients.LocalHubStore;

namespace Daldevel.Hub.Clients
{
    /// <summary>
    /// One call of the local hub. The first account that signs in to a hub with no member creates
    /// it: it becomes its administrator, a new hub key is made and kept only encrypted to the
    /// account's public key, and a shared "Default" vault and the account's private vault are
    /// made. Any other account is refused (403 KeyNotFound: its key would be given on the
    /// service's web set-up, which does not exist here). Missing vaults, entries and items answer
    /// 404; another member's private vault answers 403. Each change raises the tick of its vault
    /// and writes a line in the vault's activity log; a change of users or vaults renews the
    /// system ID. The service licenses nothing (no product licences).
    /// </summary>
    public class LocalHubService
    {
        private readonly LucidAccountView account;

        private readonly HubData data;

        private readonly LocalHubStore store;

        public LocalHubService(LocalHubStore store, HubData data, LocalLucidStore.LucidAccount account)
        {
            this.store = store;
            this.data = data;
            this.account = account == null ? null : new LucidAccountView(account);
        }

        /// <summary>
        /// Set when the call changed the data, so the store saves them.
        /// </summary>
        public bool Changed { get; private set; }

        private HubMember Me
        {
            get
            {
                var member = this.data.Members.FirstOrDefault(m => m.Id == this.account.Id)
                    ?? throw new LocalHubException(403, nameof(ForbidResultReason.KeyNotFound));
                return member.IsEnabled ? member : throw new LocalHubException(403, nameof(ForbidResultReason.Disabled));
            }
        }

        public void DeleteAllEntryState(Guid vaultId, Guid entryId)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            stored.State = null;
            this.Change(vault, entryId, "HubLogEntryStatesDeleted", stored.Entry.Metadata.Name);
        }

        public void DeleteAttachment(Guid vaultId, Guid entryId, Guid attachmentId)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            var attachment = stored.Attachments.FirstOrDefault(a => a.Attachment.Id == attachmentId) ?? throw NotFound("attachment");
            stored.Attachments.Remove(attachment);
            File.Delete(Path.Combine(this.store.FilesDirectory, attachment.FileId.ToString()));
            this.Change(vault, entryId, "HubLogAttachmentDeleted", stored.Entry.Metadata.Name, attachment.Attachment.Metadata?.Name);
        }

        public void DeleteEntry(Guid vaultId, Guid entryId)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            vault.Entries.Remove(stored);
            stored.State = null;
            stored.DeletedBy = this.Me.Id;
            stored.DeletedDate = DateTime.UtcNow;
            vault.DeletedEntries.RemoveAll(d => d.Entry.Id == entryId);
            vault.DeletedEntries.Add(stored);
            this.Change(vault, entryId, "HubLogEntryDeleted", stored.Entry.Metadata.Name);
        }

        public object DeleteEntryHistory(Guid vaultId, Guid entryId)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            stored.History.Clear();
            this.Change(vault, entryId, "HubLogEntryHistoryCleared", stored.Entry.Metadata.Name);
            return null;
        }

        public void DeleteEntryTemplate(Guid templateId)
        {
            var me = this.Me;
            if (this.data.Templates.RemoveAll(t => t.Id == templateId) == 0)
            {
                throw NotFound("template");
            }

            this.Changed = true;
        }

        public void DeleteHandbookPage(Guid vaultId, Guid entryId, Guid pageId)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            var page = stored.HandbookPages.FirstOrDefault(p => p.Id == pageId) ?? throw NotFound("handbook page");
            stored.HandbookPages.Remove(page);
            this.Change(vault, entryId, "HubLogHandbookPageDeleted", stored.Entry.Metadata.Name, page.Versions.Last().Name);
        }

        public void DeleteHandbookPageHistory(Guid vaultId, Guid entryId, Guid pageId, int version)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            var page = stored.HandbookPages.FirstOrDefault(p => p.Id == pageId) ?? throw NotFound("handbook page");
            if (page.Versions.RemoveAll(v => v.Version == version) == 0)
            {
                throw NotFound("handbook page version");
            }

            if (page.Versions.Count == 0)
            {
                stored.HandbookPages.Remove(page);
            }

            this.Change(vault, entryId, "HubLogHandbookPageSaved", stored.Entry.Metadata.Name, page.Versions.LastOrDefault()?.Name);
        }

        public void DeleteOpenEntry(Guid openedEntryId)
        {
            var vault = this.AccessibleVaults().FirstOrDefault(v => v.OpenEntries.Any(o => o.Id == openedEntryId)) ?? throw NotFound("opened entry");
            var openedEntry = vault.OpenEntries.Single(o => o.Id == openedEntryId);
            vault.OpenEntries.Remove(openedEntry);
            this.Change(vault, openedEntry.EntryId, "HubLogEntryClosed", openedEntry.Name);
        }

        public void DeletePasswordTemplate(Guid templateId)
        {
            var me = this.Me;
            if (this.data.PasswordTemplates.RemoveAll(t => t.Id == templateId) == 0)
            {
                throw NotFound("password template");
            }

            this.Changed = true;
        }

        public void DeleteUserEntryOverride(Guid userId, Guid vaultId, Guid entryId)
        {
            this.CheckSelf(userId);
            this.data.Overrides.RemoveAll(o => o.UserId == userId && o.Override.VaultId == vaultId && o.Override.EntryId == entryId);
            this.Changed = true;
        }

        public void DeleteUserRecentEntries(Guid userId)
        {
            this.CheckSelf(userId);
            this.data.Recents.RemoveAll(r => r.UserId == userId);
            this.Changed = true;
        }

        public LocalHubFile GetAttachmentFile(Guid vaultId, Guid entryId, Guid attachmentId)
        {
            var attachment = this.FindAttachment(vaultId, entryId, attachmentId);
            var path = Path.Combine(this.store.FilesDirectory, attachment.FileId.ToString());
            if (attachment.FileId == Guid.Empty || !File.Exists(path))
            {
                throw NotFound("file");
            }

            return new LocalHubFile { Content = File.ReadAllBytes(path), DataKey = attachment.Attachment.Metadata.DataKey };
        }

        public AttachmentPassword GetAttachmentPasswordKey(Guid vaultId, Guid entryId, Guid attachmentId)
            => new AttachmentPassword { PasswordKey = this.FindAttachment(vaultId, entryId, attachmentId).Attachment.Metadata.PasswordKey };

        public List<Attachment> GetAttachments(Guid vaultId, Guid entryId)
            => FindEntry(this.FindVault(vaultId), entryId).Attachments.Select(a => a.Attachment).ToList();

        public AuthenticatedUser GetCurrentUser() => ToAuthenticatedUser(this.Me);

        public List<DeletedEntry> GetDeletedEntries(Guid vaultId)
            => this.FindVault(vaultId).DeletedEntries.Select(d => new DeletedEntry
            {
                EntryId = d.Entry.Id,
                Name = d.Entry.Metadata.Name,
                Audit = new Audit { CreatedBy = d.Entry.Audit.CreatedBy, CreatedDate = d.Entry.Audit.CreatedDate, ModifiedBy = d.DeletedBy, ModifiedDate = d.DeletedDate },
            }).ToList();

        public List<Entry> GetEntries(Guid vaultId, Guid? parentId, long vaultVersion, Guid systemVersion)
        {
            var vault = this.FindVault(vaultId);
            return vault.Entries
                .Where(e => parentId == null || e.Entry.Metadata.ParentId == parentId)
                .Select(e => this.ForUser(vault, e.Entry, false))
                .ToList();
        }

        /// <summary>
        /// Every version of the entry, the newest first.
        /// </summary>
        public List<Entry> GetEntryHistory(Guid vaultId, Guid entryId)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            return stored.History.Append(stored.Entry).Reverse().Select(e => this.ForUser(vault, e, false)).ToList();
        }

        public EntryPassword GetEntryHistoryPasswordKey(Guid vaultId, Guid entryId, int version)
        {
            var entry = FindVersion(FindEntry(this.FindVault(vaultId), entryId), version);
            return new EntryPassword { PasswordKey = entry.Metadata.PasswordKey, Version = entry.Metadata.Version };
        }

        public EntrySensitive GetEntryHistorySensitiveKey(Guid vaultId, Guid entryId, int version)
        {
            var entry = FindVersion(FindEntry(this.FindVault(vaultId), entryId), version);
            return new EntrySensitive { SensitiveKey = entry.Metadata.SensitiveKey, Version = entry.Metadata.Version };
        }

        public Entry GetEntryHistoryVersion(Guid vaultId, Guid entryId, int version)
        {
            var vault = this.FindVault(vaultId);
            return this.ForUser(vault, FindVersion(FindEntry(vault, entryId), version), false);
        }

        public List<Log> GetEntryLogs(Guid vaultId, Guid entryId)
            => this.FindVault(vaultId).Logs.Where(l => l.EntryId == entryId).Select(l => l.Log).Reverse().ToList();

        public List<OpenedEntry> GetEntryOpenEntries(Guid vaultId, Guid entryId)
            => this.FindVault(vaultId).OpenEntries.Where(o => o.EntryId == entryId).ToList();

        public EntryPassword GetEntryPasswordKey(Guid vaultId, Guid entryId)
        {
            var entry = FindEntry(this.FindVault(vaultId), entryId).Entry;
            return new EntryPassword { PasswordKey = entry.Metadata.PasswordKey, Version = entry.Metadata.Version };
        }

        public EntrySensitive GetEntrySensitiveKey(Guid vaultId, Guid entryId)
        {
            var entry = FindEntry(this.FindVault(vaultId), entryId).Entry;
            return new EntrySensitive { SensitiveKey = entry.Metadata.SensitiveKey, Version = entry.Metadata.Version };
        }

        /// <summary>
        /// The state of the entry; an entry in no state has all flags off.
        /// </summary>
        public EntryState GetEntryState(Guid vaultId, Guid entryId)
        {
            var stored = FindEntry(this.FindVault(vaultId), entryId);
            return stored.State ?? new EntryState { EntryId = entryId, VaultId = vaultId, EntryName = stored.Entry.Metadata.Name, Audit = new Audit() };
        }

        public List<EntryState> GetEntryStates(Guid vaultId)
            => this.FindVault(vaultId).Entries.Where(e => e.State != null).Select(e => e.State).ToList();

        public List<EntryTemplate> GetEntryTemplates()
        {
            var me = this.Me;
            return this.data.Templates;
        }

        public List<Group> GetGroups()
        {
            var me = this.Me;
            return new List<Group>();
        }

        public HandbookPage GetHandbookPage(Guid vaultId, Guid entryId, Guid pageId)
        {
            var page = FindEntry(this.FindVault(vaultId), entryId).HandbookPages.FirstOrDefault(p => p.Id == pageId) ?? throw NotFound("handbook page");
            return ToPage(page);
        }

        public List<HandbookPageHistory> GetHandbookPageHistories(Guid vaultId, Guid entryId, Guid pageId)
        {
            var page = FindEntry(this.FindVault(vaultId), entryId).HandbookPages.FirstOrDefault(p => p.Id == pageId) ?? throw NotFound("handbook page");
            return page.Versions.AsEnumerable().Reverse().ToList();
        }

        public List<HandbookPage> GetHandbookPages(Guid vaultId, Guid entryId)
            => FindEntry(this.FindVault(vaultId), entryId).HandbookPages.Select(ToPage).ToList();

        public Healthz GetHealthz() => new Healthz { Version = LocalHubServer.HubVersion };

        public List<OpenedEntry> GetHubOpenEntries() => this.AccessibleVaults().SelectMany(v => v.OpenEntries).ToList();

        public List<Entry> GetOfflineVaultEntries(Guid vaultId, long vaultVersion, Guid systemVersion)
        {
            var vault = this.FindVault(vaultId);
            return vault.Entries.Select(e => this.ForUser(vault, e.Entry, true)).ToList();
        }

        public List<PasswordTemplate> GetPasswordTemplates()
        {
            var me = this.Me;
            return this.data.PasswordTemplates;
        }

        public ServerConfiguration GetServerConfiguration() => new ServerConfiguration();

        public SystemSettings GetSystemSettings()
        {
            var me = this.Me;
            return new SystemSettings();
        }

        public TransactionStates GetTransactionStates()
            => new TransactionStates
            {
                System = new HubTransactionState { Id = this.data.SystemId },
                Vaults = this.AccessibleVaults().ToDictionary(v => v.Id.ToString(), v => new VaultTransactionState { Id = v.Id, Tick = v.Tick }),
            };

        public List<EntryOverride> GetUserEntryOverrides(Guid userId)
        {
            this.CheckSelf(userId);
            return this.data.Overrides.Where(o => o.UserId == userId).Select(o => o.Override).ToList();
        }

        public List<RecentEntry> GetUserRecentEntries(Guid userId)
        {
            this.CheckSelf(userId);
            return this.data.Recents.Where(r => r.UserId == userId).Select(r => r.Recent).ToList();
        }

        public List<User> GetUsers()
        {
            var me = this.Me;
            return this.data.Members.Select(m => ToUser(new User(), m)).ToList();
        }

        public List<UserHistory> GetUsersHistory()
        {
            var me = this.Me;
            return this.data.Members.Select(m => new UserHistory { Id = m.Id, Name = m.Name, Email = m.Email }).ToList();
        }

        public Vault GetVault(Guid vaultId) => ToVault(this.FindVault(vaultId));

        public List<Log> GetVaultLogs(Guid vaultId) => this.FindVault(vaultId).Logs.Select(l => l.Log).Reverse().ToList();

        public List<OpenedEntry> GetVaultOpenEntries(Guid vaultId) => this.FindVault(vaultId).OpenEntries.ToList();

        public List<Vault> GetVaults() => this.AccessibleVaults().Select(ToVault).ToList();

        public object Login()
        {
            var me = this.Me;
            return null;
        }

        /// <summary>
        /// Saves the entries sent as entries of the current format; the vault is then of the
        /// current format too.
        /// </summary>
        public MigrateResult MigrateManyEntries(MigrateRequest request)
        {
            var vault = this.FindVault(request.VaultId);
            foreach (var entry in request.EntriesToMigrate ?? new List<Entry>())
            {
                this.Save(vault, entry.Id, entry);
            }

            vault.Version = VaultVersion.V2;
            this.data.SystemId = Guid.NewGuid();
            return new MigrateResult { Rejected = new List<Entry>() };
        }

        /// <summary>
        /// Moves entries to another vault: each takes the keys, attachments and handbook of the
        /// entry it was (<see cref="EntryRequest.OriginalId"/>), which leaves its vault.
        /// </summary>
        public void MoveEntry(MoveRequest request)
        {
            var source = this.FindVault(request.SourceVaultId);
            var destination = this.FindVault(request.DestinationVaultId);

            foreach (var entryRequest in new[] { request.MainEntryRequest }.Concat(request.DestinationEntryRequests ?? new List<EntryRequest>()))
            {
                var original = FindEntry(source, entryRequest.OriginalId);
                var entry = entryRequest.Entry;
                entry.Metadata.SensitiveKey ??= original.Entry.Metadata.SensitiveKey;
                entry.Metadata.PasswordKey ??= original.Entry.Metadata.PasswordKey;
                source.Entries.Remove(original);
                this.Change(source, original.Entry.Id, "HubLogEntryMovedOut", original.Entry.Metadata.Name, destination.Name);

                var moved = this.Save(destination, entry.Id, entry);
                moved.Attachments.AddRange(original.Attachments);
                moved.HandbookPages.AddRange(original.HandbookPages);
            }
        }

        /// <summary>
        /// The signed-in account and the hub key encrypted to its public key; the first account
        /// creates the hub.
        /// </summary>
        public AuthenticationResult PreLogin()
        {
            if (!this.data.Members.Any())
            {
                this.CreateHub();
            }

            var me = this.Me;
            return new AuthenticationResult { AuthenticatedUser = ToAuthenticatedUser(me), EncryptedHubKey = me.EncryptedHubKey };
        }

        public void PutAttachment(Guid vaultId, Guid entryId, Guid attachmentId, Attachment attachment, byte[] body)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            var saved = stored.Attachments.FirstOrDefault(a => a.Attachment.Id == attachmentId);
            attachment.Id = attachmentId;
            attachment.Metadata ??= new AttachmentMetadata();

            if (saved == null)
            {
                saved = new StoredAttachment();
                stored.Attachments.Add(saved);
            }
            else
            {
                attachment.Metadata.DataKey ??= saved.Attachment.Metadata.DataKey;
                attachment.Metadata.PasswordKey ??= saved.Attachment.Metadata.PasswordKey;
                attachment.Metadata.MimeType ??= saved.Attachment.Metadata.MimeType;
            }

            if (body != null && body.Length > 0)
            {
                if (saved.FileId != Guid.Empty)
                {
                    File.Delete(Path.Combine(this.store.FilesDirectory, saved.FileId.ToString()));
                }

                saved.FileId = Guid.NewGuid();
                File.WriteAllBytes(Path.Combine(this.store.FilesDirectory, saved.FileId.ToString()), body);
            }

            saved.Attachment = attachment;
            this.Change(vault, entryId, "HubLogAttachmentSaved", stored.Entry.Metadata.Name, attachment.Metadata.Name);
        }

        /// <summary>
        /// Adds or changes an entry; the version it replaces is kept in its history.
        /// </summary>
        public Entry PutEntry(Guid vaultId, Guid entryId, Entry entry)
        {
            var vault = this.FindVault(vaultId);
            return this.ForUser(vault, this.Save(vault, entryId, entry).Entry, false);
        }

        public void PutEntryStateCheckin(Guid vaultId, Guid entryId)
            => this.SetState(vaultId, entryId, null, s => s.IsCheckedOut = false, "HubLogEntryCheckedIn");

        public void PutEntryStateCheckout(Guid vaultId, Guid entryId, EntryState state)
            => this.SetState(vaultId, entryId, state, s => s.IsCheckedOut = true, "HubLogEntryCheckedOut");

        public void PutEntryStateClose(Guid vaultId, Guid entryId)
            => this.SetState(vaultId, entryId, null, s => s.IsOpened = false, "HubLogEntryClosed");

        public void PutEntryStateLock(Guid vaultId, Guid entryId, EntryState state)
            => this.SetState(vaultId, entryId, state, s => s.IsLockedForEdit = true, "HubLogEntryLocked");

        public void PutEntryStateOpen(Guid vaultId, Guid entryId)
            => this.SetState(vaultId, entryId, null, s => s.IsOpened = true, "HubLogEntryOpened");

        public void PutEntryStateUnlock(Guid vaultId, Guid entryId)
            => this.SetState(vaultId, entryId, null, s => s.IsLockedForEdit = false, "HubLogEntryUnlocked");

        public void PutEntryTemplate(Guid templateId, EntryTemplate template)
        {
            var me = this.Me;
            var now = DateTime.UtcNow;
            var saved = this.data.Templates.FirstOrDefault(t => t.Id == templateId);
            template.Id = templateId;
            template.Audit = new Audit { CreatedBy = saved?.Audit.CreatedBy ?? me.Id, CreatedDate = saved?.Audit.CreatedDate ?? now, ModifiedBy = me.Id, ModifiedDate = now };
            this.data.Templates.RemoveAll(t => t.Id == templateId);
            this.data.Templates.Add(template);
            this.Changed = true;
        }

        public void PutHandbookPage(Guid vaultId, Guid entryId, Guid pageId, HandbookPage page)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            var saved = stored.HandbookPages.FirstOrDefault(p => p.Id == pageId);
            if (saved == null)
            {
                saved = new StoredPage { Id = pageId };
                stored.HandbookPages.Add(saved);
            }

            var now = DateTime.UtcNow;
            var first = saved.Versions.FirstOrDefault();
            saved.Versions.Add(new HandbookPageHistory
            {
                Version = saved.Versions.Select(v => v.Version).DefaultIfEmpty(0).Max() + 1,
                Name = page.Name,
                Data = page.Data,
                Audit = new Audit { CreatedBy = first?.Audit.CreatedBy ?? this.Me.Id, CreatedDate = first?.Audit.CreatedDate ?? now, ModifiedBy = this.Me.Id, ModifiedDate = now },
            });
            this.Change(vault, entryId, "HubLogHandbookPageSaved", stored.Entry.Metadata.Name, page.Name);
        }

        public void PutOpenEntry(Guid openedEntryId, OpenedEntry openedEntry)
        {
            var vault = this.FindVault(openedEntry.VaultId);
            var now = DateTime.UtcNow;
            openedEntry.Id = openedEntryId;
            openedEntry.Audit = new Audit { CreatedBy = this.Me.Id, CreatedDate = now, ModifiedBy = this.Me.Id, ModifiedDate = now };
            vault.OpenEntries.RemoveAll(o => o.Id == openedEntryId);
            vault.OpenEntries.Add(openedEntry);
            this.Change(vault, openedEntry.EntryId, "HubLogEntryOpened", openedEntry.Name);
        }

        public void PutPasswordTemplate(Guid templateId, PasswordTemplate template)
        {
            var me = this.Me;
            template.Id = templateId;
            this.data.PasswordTemplates.RemoveAll(t => t.Id == templateId);
            this.data.PasswordTemplates.Add(template);
            this.Changed = true;
        }

        public void PutUserEntryOverride(Guid userId, Guid vaultId, Guid entryId, EntryOverride entryOverride)
        {
            this.CheckSelf(userId);
            FindEntry(this.FindVault(vaultId), entryId);
            entryOverride.VaultId = vaultId;
            entryOverride.EntryId = entryId;
            this.data.Overrides.RemoveAll(o => o.UserId == userId && o.Override.VaultId == vaultId && o.Override.EntryId == entryId);
            this.data.Overrides.Add(new UserOverride { UserId = userId, Override = entryOverride });
            this.Changed = true;
        }

        /// <summary>
        /// Adds an entry to the user's recent list; an entry stands once, at its last use.
        /// </summary>
        public void PutUserRecentEntries(Guid userId, RecentEntry recentEntry)
        {
            this.CheckSelf(userId);
            this.data.Recents.RemoveAll(r => r.UserId == userId && r.Recent.EntryId == recentEntry.EntryId && r.Recent.VaultId == recentEntry.VaultId);
            this.data.Recents.Add(new UserRecent { UserId = userId, Recent = recentEntry });
            this.Changed = true;
        }

        public object RestoreDeletedEntry(Guid vaultId, Guid entryId)
        {
            var vault = this.FindVault(vaultId);
            var deleted = vault.DeletedEntries.FirstOrDefault(d => d.Entry.Id == entryId) ?? throw NotFound("deleted entry");
            vault.DeletedEntries.Remove(deleted);
            vault.Entries.RemoveAll(e => e.Entry.Id == entryId);
            vault.Entries.Add(deleted);
            this.Change(vault, entryId, "HubLogEntryRestored", deleted.Entry.Metadata.Name);
            return null;
        }

        /// <summary>
        /// Makes an earlier version, with its keys, the entry's newest.
        /// </summary>
        public void RestoreEntry(Guid vaultId, Guid entryId, int version)
        {
            var vault = this.FindVault(vaultId);
            var restored = Copy(FindVersion(FindEntry(vault, entryId), version));
            this.Save(vault, entryId, restored);
        }

        private static StoredEntry FindEntry(HubVault vault, Guid entryId)
            => vault.Entries.FirstOrDefault(e => e.Entry.Id == entryId) ?? throw NotFound("entry");

        private static Entry FindVersion(StoredEntry stored, int version)
            => stored.History.Append(stored.Entry).FirstOrDefault(e => e.Metadata.Version == version) ?? throw NotFound("entry version");

        private static T Copy<T>(T value)
            => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, LocalHubServer.JsonSettings), LocalHubServer.JsonSettings);

        private static LocalHubException NotFound(string what) => new LocalHubException(404, "No such " + what + ".");

        private static VaultPermission FullPermission() => new VaultPermission
        {
            AddEntries = true,
            DeleteEntries = true,
            EditEntries = true,
            ExecuteEntries = true,
            ExportEntries = true,
            ManageAttachments = true,
            ManageDocumentation = true,
            ViewActivityLogs = true,
            ViewEntries = true,
            ViewEntryHistory = true,
            ViewEntryLogs = true,
            ViewPassword = true,
            ViewPasswordHistory = true,
        };

        private static AuthenticatedUser ToAuthenticatedUser(HubMember member)
        {
            var user = ToUser(new AuthenticatedUser(), member);
            user.IsEnabled = member.IsEnabled;
            user.VaultId = member.VaultId;
            user.ProductLicenses = new List<Daldevel.RemoteDesktopManager.Business.ProductLicense>();
            return user;
        }

        private static HandbookPage ToPage(StoredPage page)
        {
            var current = page.Versions.Last();
            return new HandbookPage { Id = page.Id, Name = current.Name, Data = current.Data };
        }

        private static T ToUser<T>(T user, HubMember member) where T : User
        {
            user.Id = member.Id;
            user.Email = member.Email;
            user.Name = member.Name;
            user.IsAdministrator = member.IsAdministrator;
            user.CanAccessOffline = member.CanAccessOffline;
            user.Audit = member.Audit;
            return user;
        }

        private static Vault ToVault(HubVault vault) => new Vault
        {
            Id = vault.Id,
            Name = vault.Name,
            Description = vault.Description,
            Type = vault.Type,
            State = vault.State,
            Version = vault.Version,
            AggregatedUserPermissions = FullPermission(),
        };

        /// <summary>
        /// The shared vaults and the member's own private vault.
        /// </summary>
        private IEnumerable<HubVault> AccessibleVaults()
        {
            var me = this.Me;
            return this.data.Vaults.Where(v => v.Type == VaultType.Shared || v.OwnerId == me.Id);
        }

        private void Change(HubVault vault, Guid entryId, string message, params string[] arguments)
        {
            vault.Tick++;
            vault.Logs.Add(new StoredLog
            {
                EntryId = entryId,
                Log = new Log { Id = Guid.NewGuid(), DateTime = DateTime.UtcNow, Message = message, Arguments = arguments.Select(a => a ?? string.Empty).ToList(), UserId = this.Me.Id },
            });
            this.Changed = true;
        }

        private void CheckSelf(Guid userId)
        {
            if (this.Me.Id != userId)
            {
                throw new LocalHubException(403, "Only the user's own items can be read or changed.");
            }
        }

        private void CreateHub()
        {
            var hubKey = Managed.GenerateKey(32);
            var now = DateTime.UtcNow;
            var member = new HubMember
            {
                Id = this.account.Id,
                Email = this.account.Email,
                Name = this.account.Name,
                IsAdministrator = true,
                IsEnabled = true,
                CanAccessOffline = true,
                VaultId = Guid.NewGuid(),
                EncryptedHubKey = Convert.ToBase64String(Managed.EncryptAsymmetric(hubKey, Convert.FromBase64String(this.account.PublicKey))),
                Audit = new Audit { CreatedBy = this.account.Id, CreatedDate = now, ModifiedBy = this.account.Id, ModifiedDate = now },
            };

            this.data.Members.Add(member);
            this.data.Vaults.Add(new HubVault { Id = Guid.NewGuid(), Name = "Default", Description = "The shared vault of the hub.", Type = VaultType.Shared });
            this.data.Vaults.Add(new HubVault { Id = member.VaultId, Name = member.Name, Description = "The private vault of " + member.Name + ".", Type = VaultType.User, OwnerId = member.Id });
            this.data.SystemId = Guid.NewGuid();
            this.Changed = true;
        }

        private StoredAttachment FindAttachment(Guid vaultId, Guid entryId, Guid attachmentId)
            => FindEntry(this.FindVault(vaultId), entryId).Attachments.FirstOrDefault(a => a.Attachment.Id == attachmentId) ?? throw NotFound("attachment");

        private HubVault FindVault(Guid vaultId)
        {
            var me = this.Me;
            var vault = this.data.Vaults.FirstOrDefault(v => v.Id == vaultId) ?? throw NotFound("vault");
            if (vault.Type == VaultType.User && vault.OwnerId != me.Id)
            {
                throw new LocalHubException(403, "The private vault of another user.");
            }

            return vault;
        }

        /// <summary>
        /// A copy of the entry as the user gets it: with the user's rights, with or without its
        /// keys.
        /// </summary>
        private Entry ForUser(HubVault vault, Entry entry, bool withKeys)
        {
            var copy = Copy(entry);
            copy.AggregatedUserPermissions = FullPermission().ToEntryPermission();
            if (!withKeys)
            {
                copy.Metadata.SensitiveKey = null;
                copy.Metadata.PasswordKey = null;
            }

            return copy;
        }

        /// <summary>
        /// Adds or changes an entry: a new one is version 1, created and modified at the same
        /// time; a changed one keeps its keys when none are sent, and its previous version goes
        /// to its history.
        /// </summary>
        private StoredEntry Save(HubVault vault, Guid entryId, Entry entry)
        {
            var me = this.Me;
            var now = DateTime.UtcNow;
            var stored = vault.Entries.FirstOrDefault(e => e.Entry.Id == entryId);
            entry.Id = entryId;
            entry.AggregatedUserPermissions = null;
            entry.Metadata ??= new EntryMetadata();

            if (stored == null)
            {
                entry.Metadata.Version = 1;
                entry.Audit = new Audit { CreatedBy = me.Id, CreatedDate = now, ModifiedBy = me.Id, ModifiedDate = now };
                stored = new StoredEntry { Entry = entry };
                vault.Entries.Add(stored);
                this.Change(vault, entryId, "HubLogEntryAdded", entry.Metadata.Name);
                return stored;
            }

            entry.Metadata.SensitiveKey ??= stored.Entry.Metadata.SensitiveKey;
            entry.Metadata.PasswordKey ??= stored.Entry.Metadata.PasswordKey;
            entry.Metadata.Version = stored.Entry.Metadata.Version + 1;
            entry.Audit = new Audit { CreatedBy = stored.Entry.Audit.CreatedBy, CreatedDate = stored.Entry.Audit.CreatedDate, ModifiedBy = me.Id, ModifiedDate = now };
            stored.History.Add(stored.Entry);
            stored.Entry = entry;
            this.Change(vault, entryId, "HubLogEntryUpdated", entry.Metadata.Name);
            return stored;
        }

        private void SetState(Guid vaultId, Guid entryId, EntryState given, Action<EntryState> change, string message)
        {
            var vault = this.FindVault(vaultId);
            var stored = FindEntry(vault, entryId);
            var now = DateTime.UtcNow;
            var state = stored.State ?? new EntryState { EntryId = entryId, VaultId = vaultId, EntryName = stored.Entry.Metadata.Name };

            if (given != null)
            {
                state.Comment = given.Comment;
                state.ExpirationDate = given.ExpirationDate;
                state.EntryName = given.EntryName ?? state.EntryName;
            }

            change(state);
            state.Audit = new Audit { CreatedBy = state.Audit?.CreatedBy ?? this.Me.Id, CreatedDate = state.Audit?.CreatedDate ?? now, ModifiedBy = this.Me.Id, ModifiedDate = now };
            stored.State = state.IsUsed() ? state : null;
            this.Change(vault, entryId, message, stored.Entry.Metadata.Name);
        }

        /// <summary>
        /// What the hub reads of the signed-in account.
        /// </summary>
        private class LucidAccountView
        {
            public LucidAccountView(LocalLucidStore.LucidAccount account)
            {
                this.Id = account.Id;
                this.Email = account.Email;
                this.Name = account.Name;
                this.PublicKey = account.PublicKey;
            }

            public string Email { get; }

            public Guid Id { get; }

            public string Name { get; }

            public string PublicKey { get; }
        }
    }
}
