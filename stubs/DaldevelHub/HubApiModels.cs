// Stand-in for the Hub vault service client (Daldevel.Hub.Clients): the objects its calls send and return.
using System;
using System.Collections.Generic;
using System.IO;

namespace Daldevel.Hub.Clients
{
    public enum EntryType
    {
        Entry,
        Folder,
        Shortcut,
    }

    /// <summary>
    /// Why the service refused a sign-in (403); the name is the body of the answer.
    /// </summary>
    public enum ForbidResultReason
    {
        Unknown,
        Invitation,
        Disabled,
        Invalid,
        KeyNotFound,
        IpAddressInvalid,
    }

    /// <summary>
    /// The program that calls, sent as the number in the hub-platform header.
    /// </summary>
    public enum HubPlatform
    {
        Rdm = 2,
    }

    public enum VaultState
    {
        Active,
        Archived,
    }

    public enum VaultType
    {
        Shared,
        User,
    }

    public enum VaultVersion
    {
        V1 = 1,
        V2 = 2,
    }

    public class Attachment
    {
        public string Data { get; set; }

        public Guid Id { get; set; }

        public AttachmentMetadata Metadata { get; set; }
    }

    public class AttachmentMetadata
    {
        /// <summary>
        /// The key of the file, encrypted with the hub key, base64.
        /// </summary>
        public string DataKey { get; set; }

        public string Filename { get; set; }

        public long FileSize { get; set; }

        public string MimeType { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The key of the attachment's password, plain base64.
        /// </summary>
        public string PasswordKey { get; set; }
    }

    public class AttachmentPassword
    {
        public string PasswordKey { get; set; }
    }

    public class Audit
    {
        public Guid CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public Guid ModifiedBy { get; set; }

        public DateTime ModifiedDate { get; set; }
    }

    /// <summary>
    /// The signed-in user, with the private vault of the user.
    /// </summary>
    public class AuthenticatedUser : User
    {
        public bool IsEnabled { get; set; }

        /// <summary>
        /// The licences of the user, of the program's own licence type.
        /// </summary>
        public ICollection<Daldevel.RemoteDesktopManager.Business.ProductLicense> ProductLicenses { get; set; }

        public Guid VaultId { get; set; }
    }

    /// <summary>
    /// What the service tells before the sign-in: who signs in and the hub key encrypted to the
    /// user's public key, base64.
    /// </summary>
    public class AuthenticationResult
    {
        public AuthenticatedUser AuthenticatedUser { get; set; }

        public string EncryptedHubKey { get; set; }
    }

    public class DeletedEntry
    {
        public Audit Audit { get; set; }

        public Guid EntryId { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// An entry of a vault: its data (the entry encrypted with the hub key, base64), what the
    /// service may read of it, and the rights of the user on it.
    /// </summary>
    public class Entry
    {
        public EntryPermission AggregatedUserPermissions { get; set; }

        public Audit Audit { get; set; }

        public string Data { get; set; }

        public Guid Id { get; set; }

        public EntryMetadata Metadata { get; set; }
    }

    public class EntryMetadata
    {
        public int ConnectionType { get; set; }

        public string Name { get; set; }

        public Guid? ParentId { get; set; }

        public DateTime? PasswordChanged { get; set; }

        /// <summary>
        /// The key of the entry's passwords, plain base64; null keeps the key the service holds.
        /// </summary>
        public string PasswordKey { get; set; }

        public bool ProtectPermissions { get; set; }

        /// <summary>
        /// The key of the entry's other secrets, plain base64; null keeps the key the service holds.
        /// </summary>
        public string SensitiveKey { get; set; }

        public Guid? TargetEntryId { get; set; }

        public EntryType Type { get; set; }

        public VaultVersion VaultVersion { get; set; }

        public int Version { get; set; }
    }

    public class EntryOverride
    {
        public string Data { get; set; }

        public Guid EntryId { get; set; }

        public Guid VaultId { get; set; }
    }

    public class EntryPassword
    {
        public string PasswordKey { get; set; }

        public int Version { get; set; }
    }

    public class EntryPermission
    {
        public bool AddEntries { get; set; }

        public bool DeleteEntries { get; set; }

        public bool EditEntries { get; set; }

        public bool ExecuteEntries { get; set; }

        public bool ManageAttachments { get; set; }

        public bool ManageDocumentation { get; set; }

        public bool ViewEntries { get; set; }

        public bool ViewEntryHistory { get; set; }

        public bool ViewEntryLogs { get; set; }

        public bool ViewPassword { get; set; }

        public bool ViewPasswordHistory { get; set; }
    }

    public class EntryRequest
    {
        public Entry Entry { get; set; }

        public Guid OriginalId { get; set; }
    }

    public class EntrySensitive
    {
        public string SensitiveKey { get; set; }

        public int Version { get; set; }
    }

    public class EntryState
    {
        public Audit Audit { get; set; }

        public string Comment { get; set; }

        public Guid EntryId { get; set; }

        public string EntryName { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public bool IsCheckedOut { get; set; }

        public bool IsLockedForEdit { get; set; }

        public bool IsOpened { get; set; }

        public Guid VaultId { get; set; }

        public bool IsUsed() => this.IsCheckedOut || this.IsLockedForEdit || this.IsOpened;
    }

    /// <summary>
    /// A shared template: an entry outside the vaults, whose keys travel in its metadata.
    /// </summary>
    public class EntryTemplate : Entry
    {
    }

    /// <summary>
    /// A downloaded file, with the answer's headers (names in lower case).
    /// </summary>
    public class FileResponse : IDisposable
    {
        public FileResponse(int statusCode, IReadOnlyDictionary<string, IEnumerable<string>> headers, Stream stream)
        {
            this.StatusCode = statusCode;
            this.Headers = headers;
            this.Stream = stream;
        }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }

        public int StatusCode { get; }

        public Stream Stream { get; }

        public void Dispose() => this.Stream?.Dispose();
    }

    public class Group
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public class HandbookPage
    {
        public string Data { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public class HandbookPageHistory
    {
        public Audit Audit { get; set; }

        public string Data { get; set; }

        public string Name { get; set; }

        public int Version { get; set; }
    }

    public class Healthz
    {
        public string Version { get; set; }
    }

    /// <summary>
    /// The mark of the last change: a new <see cref="Id"/> when users or vaults change, a higher
    /// <see cref="Tick"/> at each change of a vault.
    /// </summary>
    public class HubTransactionState
    {
        public Guid Id { get; set; }

        public long Tick { get; set; }
    }

    /// <summary>
    /// A line of an activity log: a translation key and its arguments.
    /// </summary>
    public class Log
    {
        public ICollection<string> Arguments { get; set; }

        public DateTime DateTime { get; set; }

        public Guid Id { get; set; }

        public string Message { get; set; }

        public Guid UserId { get; set; }
    }

    public class MigrateRequest
    {
        public ICollection<Entry> EntriesToMigrate { get; set; }

        public Guid VaultId { get; set; }
    }

    public class MigrateResult
    {
        public ICollection<Entry> Rejected { get; set; }
    }

    public class MoveRequest
    {
        public ICollection<EntryRequest> DestinationEntryRequests { get; set; }

        public Guid DestinationVaultId { get; set; }

        public EntryRequest MainEntryRequest { get; set; }

        public Guid SourceVaultId { get; set; }
    }

    /// <summary>
    /// An entry being opened: the session log, encrypted with the hub key, base64.
    /// </summary>
    public class OpenedEntry
    {
        public Audit Audit { get; set; }

        public string Data { get; set; }

        public Guid EntryId { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public Guid VaultId { get; set; }
    }

    public class PasswordTemplate
    {
        public string CustomChars { get; set; }

        public bool DigitCharUsage { get; set; }

        public string ExcludedChars { get; set; }

        public Guid Id { get; set; }

        public bool LowercaseCharUsage { get; set; }

        public int? MinCustomCharCount { get; set; }

        public int? MinDigitCharCount { get; set; }

        public int? MinLowercaseLetterCount { get; set; }

        public int MinPasswordLength { get; set; }

        public int? MinSymbolCharCount { get; set; }

        public int? MinUppercaseLetterCount { get; set; }

        public string Name { get; set; }

        public bool UppercaseCharUsage { get; set; }
    }

    public class RecentEntry
    {
        public DateTime Date { get; set; }

        public Entry Entry { get; set; }

        public Guid EntryId { get; set; }

        public Guid VaultId { get; set; }
    }

    /// <summary>
    /// How the service wants its users to sign in.
    /// </summary>
    public class ServerConfiguration
    {
        public bool ForcePromptLogin { get; set; }

        public bool ForceTwoFactorUnlocking { get; set; }

        public bool IsLoginViaOrganizationEnabled { get; set; }

        public string OrganizationId { get; set; }
    }

    /// <summary>
    /// The answer of a call that returns no object.
    /// </summary>
    public class SwaggerResponse
    {
        public SwaggerResponse(int statusCode)
        {
            this.StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }

    /// <summary>
    /// The hub-wide settings; the local hub has none to tell.
    /// </summary>
    public class SystemSettings
    {
    }

    public class TransactionStates
    {
        public HubTransactionState System { get; set; }

        public Dictionary<string, VaultTransactionState> Vaults { get; set; }
    }

    public class User
    {
        public Audit Audit { get; set; }

        public bool CanAccessOffline { get; set; }

        public string Email { get; set; }

        public Guid Id { get; set; }

        public bool IsAdministrator { get; set; }

        public string Name { get; set; }
    }

    public class UserHistory
    {
        public string Email { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public class Vault
    {
        public VaultPermission AggregatedUserPermissions { get; set; }

        public string Description { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public VaultState State { get; set; }

        public VaultType Type { get; set; }

        public VaultVersion Version { get; set; }
    }

    /// <summary>
    /// The rights of a user on a vault: those on its entries, and export and activity logs.
    /// </summary>
    public class VaultPermission : EntryPermission
    {
        public bool ExportEntries { get; set; }

        public bool ViewActivityLogs { get; set; }

        public EntryPermission ToEntryPermission() => new EntryPermission
        {
            AddEntries = this.AddEntries,
            DeleteEntries = this.DeleteEntries,
            EditEntries = this.EditEntries,
            ExecuteEntries = this.ExecuteEntries,
            ManageAttachments = this.ManageAttachments,
            ManageDocumentation = this.ManageDocumentation,
            ViewEntries = this.ViewEntries,
            ViewEntryHistory = this.ViewEntryHistory,
            ViewEntryLogs = this.ViewEntryLogs,
            ViewPassword = this.ViewPassword,
            ViewPasswordHistory = this.ViewPasswordHistory,
        };
    }

    public class VaultTransactionState : HubTransactionState
    {
    }
}
