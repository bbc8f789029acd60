// Stand-in for the team server (Daldevel.Server): an in-process server kept in one JSON file per server address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Server.Pam.Dto;

namespace Daldevel.Server.ApiWrapper
{
    /// <summary>
    /// The data of one local server: users, vaults, entries, settings, permissions, access
    /// requests and checkouts, kept in <c>$XDG_DATA_HOME/Client/LocalServer/&lt;server&gt;/store.json</c>.
    /// Each operation reads the file, works on it and, when it changed something, writes it back
    /// whole, under one lock for the process.
    /// </summary>
    public class LocalServerStore
    {
        /// <summary>
        /// The version of the server this store stands for.
        /// </summary>
        public const string ServerVersion = "2024.1.0.0";

        private static readonly object FileLock = new object();

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public LocalServerStore(string server)
        {
            if (string.IsNullOrWhiteSpace(server))
            {
                throw new ArgumentException("No server address is set.", nameof(server));
            }

            var name = new string(server.Trim().TrimEnd('/').ToLowerInvariant().Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' ? c : '_').ToArray());
            this.FileName = Path.Combine(FileService.LocalApplicationDirectory, "LocalServer", name, "store.json");
        }

        public string FileName { get; }

        /// <summary>
        /// The user's vaults: all of them for an administrator, else the default vault and those
        /// given to the user.
        /// </summary>
        public static bool CanAccess(StoredUser user, Guid repositoryID)
            => user.IsAdministrator || repositoryID == Guid.Empty || user.RepositoryIDs.Contains(repositoryID);

        public static string HashToken(string token)
            => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token ?? string.Empty)));

        public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32));

        public static byte[] ToVersionBytes(long version) => BitConverter.GetBytes(version);

        public static bool VerifyPassword(StoredUser user, string password)
        {
            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(user.PasswordHash))
            {
                return false;
            }

            var hash = HashPassword(password, Convert.FromHexString(user.PasswordSalt));
            return CryptographicOperations.FixedTimeEquals(Convert.FromHexString(hash), Convert.FromHexString(user.PasswordHash));
        }

        public static void SetPassword(StoredUser user, string password)
        {
            var salt = RandomNumberGenerator.GetBytes(16);
            user.PasswordSalt = Convert.ToHexString(salt);
            user.PasswordHash = HashPassword(password, salt);
        }

        /// <summary>
        /// Reads the store without changing it.
        /// </summary>
        public T Read<T>(Func<StoreData, T> read)
        {
            lock (FileLock)
            {
                return read(this.Load());
            }
        }

        /// <summary>
        /// Changes the store and writes it back.
        /// </summary>
        public T Write<T>(Func<StoreData, T> write)
        {
            lock (FileLock)
            {
                var data = this.Load();
                var result = write(data);
                this.Save(data);
                return result;
            }
        }

        public void Write(Action<StoreData> write) => this.Write(data => { write(data); return true; });

        private static string HashPassword(string password, byte[] salt)
            => Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 50000, HashAlgorithmName.SHA256, 32));

        private StoreData Load()
        {
            if (!File.Exists(this.FileName))
            {
                return StoreData.CreateNew();
            }

            return JsonSerializer.Deserialize<StoreData>(File.ReadAllText(this.FileName), JsonOptions) ?? StoreData.CreateNew();
        }

        private void Save(StoreData data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.FileName));
            var temporaryFileName = this.FileName + ".tmp";
            File.WriteAllText(temporaryFileName, JsonSerializer.Serialize(data, JsonOptions));
            File.Move(temporaryFileName, this.FileName, true);
        }

        /// <summary>
        /// Everything the server keeps.
        /// </summary>
        public class StoreData
        {
            public List<AccessRequestEntity> AccessRequests = new List<AccessRequestEntity>();

            /// <summary>
            /// Renewed whenever the settings, permissions, users or vaults change, so every
            /// client reloads its entries.
            /// </summary>
            public Guid CacheID = Guid.NewGuid();

            /// <summary>
            /// The Duo application (of stubs/Duo) the server checks its Duo users' passcodes with.
            /// </summary>
            public string DuoApiHostname;

            public string DuoIntegrationKey;

            public string DuoSecretKey;

            public List<StoredEntry> Entries = new List<StoredEntry>();

            /// <summary>
            /// The e-mails the server would have sent; it has no mail server.
            /// </summary>
            public List<StoredEmail> Outbox = new List<StoredEmail>();

            public bool IsLimitedMode;

            /// <summary>
            /// The end of the server's licence; none until one is registered.
            /// </summary>
            public DateTime? LicenseExpiration;

            public int MaxUploadSizeByte = 100 * 1024 * 1024;

            public List<ConnectionOverrideInfoEntity> Overrides = new List<ConnectionOverrideInfoEntity>();

            public List<PamCheckout> PamCheckouts = new List<PamCheckout>();

            public List<StoredPamCredential> PamCredentials = new List<StoredPamCredential>();

            public List<PasswordConfiguration> PasswordTemplates = new List<PasswordConfiguration>();

            public List<DataSourcePermission> Permissions = new List<DataSourcePermission>();

            public List<RepositoryEntity> Repositories = new List<RepositoryEntity>();

            public List<StoredRoamingSetting> RoamingSettings = new List<StoredRoamingSetting>();

            public List<StoredSession> Sessions = new List<StoredSession>();

            /// <summary>
            /// The data source settings, as XML; null until first saved.
            /// </summary>
            public string Settings;

            public List<StoredSettingsHistory> SettingsHistory = new List<StoredSettingsHistory>();

            /// <summary>
            /// The number of seconds an e-mailed validation code stays valid.
            /// </summary>
            public int TwoFactorEmailInterval = 300;

            public List<StoredUser> Users = new List<StoredUser>();

            /// <summary>
            /// Counts the changes to entries; each entry keeps the count of its last change.
            /// </summary>
            public long Version;

            public static StoreData CreateNew()
            {
                var data = new StoreData();
                data.Repositories.Add(new RepositoryEntity { ID = Guid.Empty, Name = "Default", Description = "The default vault" });
                return data;
            }

            public long GetRepositoryVersion(Guid repositoryID)
                => this.Entries.Where(e => (e.Info.RepositoryID ?? Guid.Empty) == repositoryID).Select(e => e.Version).DefaultIfEmpty(0).Max();

            public StoredUser FindUser(string name)
                => this.Users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));

            /// <summary>
            /// The security groups; an entry placed in one is seen only by administrators and the
            /// users assigned to it.
            /// </summary>
            public List<GroupInfoEntity> Groups = new List<GroupInfoEntity>();
        }

        public class StoredEntry
        {
            public ConnectionInfoEntity Info;

            public Guid OwnerID;

            /// <summary>
            /// Kept as a mark after deletion, so the vault's version still moves on.
            /// </summary>
            public bool Removed;

            public long Version;
        }

        public class StoredEmail
        {
            public string Body;

            public DateTime Date;

            public string To;

            public Guid UserID;
        }

        public class StoredPamCredential
        {
            public Guid ID;

            public string Name;

            public string Password;

            public string UserName;
        }

        public class StoredRoamingSetting
        {
            public string CacheID;

            public string Setting;

            public UserRoamingSettingType SettingType;

            public Guid UserID;
        }

        public class StoredSession
        {
            /// <summary>
            /// Opened by the password of a user who has a second factor, not yet given: only the
            /// sign-in calls are answered.
            /// </summary>
            public bool SecondFactorPending;

            public string TokenHash;

            public Guid UserID;
        }

        public class StoredSettingsHistory
        {
            public string Data;

            public int ID;

            public string ModifiedBy;

            public DateTime ModifiedDate;
        }

        public class StoredUser
        {
            public string Display;

            public List<StoredDuoDevice> DuoDevices = new List<StoredDuoDevice>();

            public string Email;

            public Guid ID = Guid.NewGuid();

            public bool IsAdministrator;

            public bool IsEnabled = true;

            public string Name;

            public string PasswordHash;

            public string PasswordSalt;

            public List<string> RefreshTokenHashes = new List<string>();

            public List<Guid> RepositoryIDs = new List<Guid>();

            public string TwoFactorAccount;

            /// <summary>
            /// The base-32 key of the user's Azure MFA authenticator codes.
            /// </summary>
            public string TwoFactorSecret;

            public TwoFactorAuthenticationType TwoFactorType;

            /// <summary>
            /// The security groups the user is assigned to.
            /// </summary>
            public List<Guid> GroupIDs = new List<Guid>();
        }

        public class StoredDuoDevice
        {
            public string[] Capabilities;

            public string Device;

            public string DisplayName;
        }
    }
}
