// Stand-in for the Keeper cloud service: an in-process account store kept in one JSON file per server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Daldevel.RemoteDesktopManager.Kernel;
using KeeperSecurity.Vault;
using OtpNet;

namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// The accounts of one Keeper server, kept in
    /// <c>$XDG_DATA_HOME/Client/KeeperCloud/&lt;server&gt;/store.json</c>: each account's password,
    /// the sign-in steps it is set up with (device approval, a TOTP second factor, data-key
    /// approval, a single sign-on domain), its devices and its records. E-mails the service would
    /// send are kept in the store's outbox. Each operation reads the file, works on it and writes
    /// it back when it changed something, under one lock for the process.
    /// </summary>
    public class KeeperCloud
    {
        private static readonly object FileLock = new object();

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate,
        };

        private KeeperCloud(string server)
        {
            var name = new string((server ?? KeeperEndpoint.DefaultServer).Trim().ToLowerInvariant().Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' ? c : '_').ToArray());
            this.FileName = Path.Combine(FileService.LocalApplicationDirectory, "KeeperCloud", name, "store.json");
        }

        public string FileName { get; }

        public static KeeperCloud Open(string server) => new KeeperCloud(server);

        /// <summary>
        /// Adds the account, or replaces the one of the same user name, with its password and, when
        /// given, its alternate (master) password.
        /// </summary>
        public void AddAccount(KeeperCloudAccount account, string password, string alternatePassword = null)
        {
            account.PasswordHash = HashPassword(password);
            account.AlternatePasswordHash = string.IsNullOrEmpty(alternatePassword) ? null : HashPassword(alternatePassword);
            this.Change(store =>
            {
                store.Accounts.RemoveAll(a => SameName(a.Username, account.Username));
                store.Accounts.Add(account);
            });
        }

        /// <summary>
        /// Approves the device of that name: the link of the approval e-mail, or the approval
        /// given on one of the account's other devices.
        /// </summary>
        public void ApproveDevice(string username, string deviceName)
            => this.ChangeDevices(username, d => d.Name == deviceName, d => d.Approved = true);

        /// <summary>
        /// Shares the account's data key with the device of that name, as another device of the
        /// account or an administrator does when asked.
        /// </summary>
        public void ApproveDataKey(string username, string deviceName)
            => this.ChangeDevices(username, d => d.Name == deviceName, d => d.HasDataKey = true);

        /// <summary>
        /// The devices of the account that asked to be approved and are not yet.
        /// </summary>
        public string[] PendingDevices(string username)
            => this.Read().Account(username)?.Devices.Where(d => d.ApprovalRequested && !d.Approved).Select(d => d.Name).ToArray() ?? new string[0];

        /// <summary>
        /// The devices of the account that asked for the data key and have not got it.
        /// </summary>
        public string[] PendingDataKeyRequests(string username)
            => this.Read().Account(username)?.Devices.Where(d => d.DataKeyRequested && !d.HasDataKey).Select(d => d.Name).ToArray() ?? new string[0];

        /// <summary>
        /// The e-mails sent to the address, oldest first.
        /// </summary>
        public KeeperCloudMessage[] Messages(string to)
            => this.Read().Outbox.Where(m => SameName(m.To, to)).ToArray();

        internal KeeperCloudAccount FindAccount(string username) => this.Read().Account(username);

        internal KeeperCloudAccount FindAccountByDomain(string domain)
            => this.Read().Accounts.FirstOrDefault(a => !string.IsNullOrEmpty(a.EnterpriseDomain) && SameName(a.EnterpriseDomain, domain));

        /// <summary>
        /// Makes the device known to the account; a new device is approved at once unless the
        /// account asks for device approval.
        /// </summary>
        internal void RegisterDevice(string username, string token, string deviceName)
        {
            this.Change(store =>
            {
                var account = store.Account(username);
                var device = account.Device(token);
                if (device == null)
                {
                    account.Devices.Add(new KeeperCloudDevice { TokenHash = HashToken(token), Name = deviceName, Approved = !account.RequireDeviceApproval, HasDataKey = !account.RequireDataKeyApproval });
                }
                else
                {
                    device.Name = deviceName;
                }
            });
        }

        internal bool IsDeviceApproved(string username, string token) => this.Read().Account(username)?.Device(token)?.Approved == true;

        internal bool HasDataKey(string username, string token) => this.Read().Account(username)?.Device(token)?.HasDataKey == true;

        internal bool HasTwoFactor(string username) => !string.IsNullOrEmpty(this.Read().Account(username)?.TwoFactorSecret);

        /// <summary>
        /// True when the account has a second factor and this device does not remember one passed.
        /// </summary>
        internal bool RequiresTwoFactor(string username, string token)
        {
            var account = this.Read().Account(username);
            return !string.IsNullOrEmpty(account?.TwoFactorSecret) && !(account.Device(token)?.TwoFactorExpires > DateTime.UtcNow);
        }

        internal void RememberTwoFactor(string username, string token, TwoFactorDuration duration)
        {
            if (duration == TwoFactorDuration.EveryLogin)
            {
                return;
            }

            var expires = duration == TwoFactorDuration.Forever ? DateTime.MaxValue : DateTime.UtcNow.AddHours((int)duration);
            this.ChangeDevices(username, d => d.TokenHash == HashToken(token), d => d.TwoFactorExpires = expires);
        }

        internal bool VerifyPassword(string username, string password, bool alternate)
        {
            var account = this.Read().Account(username);
            var hash = alternate ? account?.AlternatePasswordHash : account?.PasswordHash;
            return !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(hash) && VerifyHash(password, hash);
        }

        /// <summary>
        /// Checks a code of the account's authenticator (TOTP, 30 seconds, one step either way).
        /// </summary>
        internal bool VerifyTotp(string username, string code)
        {
            var secret = this.Read().Account(username)?.TwoFactorSecret;
            return !string.IsNullOrEmpty(secret) && !string.IsNullOrWhiteSpace(code)
                && new Totp(Base32Encoding.ToBytes(secret)).VerifyTotp(code.Trim(), out _, VerificationWindow.RfcSpecifiedNetworkDelay);
        }

        /// <summary>
        /// Sends the approval e-mail: a new code for the device, which also approves it when typed
        /// back.
        /// </summary>
        internal void SendDeviceApprovalEmail(string username, string token)
        {
            var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            this.Change(store =>
            {
                var account = store.Account(username);
                var device = account.Device(token);
                device.ApprovalRequested = true;
                device.ApprovalCodeHash = HashToken(code);
                store.Outbox.Add(new KeeperCloudMessage
                {
                    To = account.Username,
                    Subject = "Approve new device",
                    Body = $"A sign-in from \"{device.Name}\" waits for approval. Code: {code}",
                    Code = code,
                });
            });
        }

        internal void RequestDeviceApproval(string username, string token)
            => this.ChangeDevices(username, d => d.TokenHash == HashToken(token), d => d.ApprovalRequested = true);

        /// <summary>
        /// Approves the device with the code of its approval e-mail, or with a second-factor code
        /// when <paramref name="twoFactor"/> is set; false when the code is not right.
        /// </summary>
        internal bool ApproveDeviceWithCode(string username, string token, string code, bool twoFactor)
        {
            var device = this.Read().Account(username)?.Device(token);
            var valid = twoFactor ? this.VerifyTotp(username, code) : device?.ApprovalCodeHash != null && !string.IsNullOrWhiteSpace(code) && device.ApprovalCodeHash == HashToken(code.Trim());
            if (valid)
            {
                this.ChangeDevices(username, d => d.TokenHash == HashToken(token), d => d.Approved = true);
            }

            return valid;
        }

        internal void RequestDataKey(string username, string token)
            => this.ChangeDevices(username, d => d.TokenHash == HashToken(token), d => d.DataKeyRequested = true);

        /// <summary>
        /// The account's folders and records, for a device that is approved and holds the data key.
        /// </summary>
        internal KeeperCloudAccount GetVault(string username, string token)
        {
            var account = this.Read().Account(username);
            var device = account?.Device(token);
            if (device == null || !device.Approved || !device.HasDataKey)
            {
                throw new KeeperApiException("device_not_approved", "This device may not read the vault.");
            }

            return account;
        }

        private static bool SameName(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        private static string HashToken(string token) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token ?? string.Empty)));

        private static string HashPassword(string password)
        {
            var salt = RandomNumberGenerator.GetBytes(16);
            var hash = Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, salt, 10000, HashAlgorithmName.SHA256, 32);
            return Convert.ToHexString(salt) + ":" + Convert.ToHexString(hash);
        }

        private static bool VerifyHash(string password, string stored)
        {
            var parts = stored.Split(':');
            var hash = Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromHexString(parts[0]), 10000, HashAlgorithmName.SHA256, 32);
            return CryptographicOperations.FixedTimeEquals(hash, Convert.FromHexString(parts[1]));
        }

        private void ChangeDevices(string username, Func<KeeperCloudDevice, bool> which, Action<KeeperCloudDevice> change)
        {
            this.Change(store =>
            {
                foreach (var device in store.Account(username)?.Devices.Where(which) ?? Enumerable.Empty<KeeperCloudDevice>())
                {
                    change(device);
                }
            });
        }

        private KeeperCloudStore Read()
        {
            lock (FileLock)
            {
                return File.Exists(this.FileName) ? JsonSerializer.Deserialize<KeeperCloudStore>(File.ReadAllText(this.FileName), JsonOptions) : new KeeperCloudStore();
            }
        }

        private void Change(Action<KeeperCloudStore> change)
        {
            lock (FileLock)
            {
                var store = this.Read();
                change(store);
                Directory.CreateDirectory(Path.GetDirectoryName(this.FileName));
                File.WriteAllText(this.FileName, JsonSerializer.Serialize(store, JsonOptions));
            }
        }

        private class KeeperCloudStore
        {
            public List<KeeperCloudAccount> Accounts { get; set; } = new List<KeeperCloudAccount>();

            public List<KeeperCloudMessage> Outbox { get; set; } = new List<KeeperCloudMessage>();

            public KeeperCloudAccount Account(string username) => this.Accounts.FirstOrDefault(a => SameName(a.Username, username));
        }
    }

    /// <summary>
    /// A Keeper account: its sign-in settings, devices, folders and records.
    /// </summary>
    public class KeeperCloudAccount
    {
        public string AlternatePasswordHash { get; set; }

        public List<KeeperCloudDevice> Devices { get; set; } = new List<KeeperCloudDevice>();

        /// <summary>
        /// The single sign-on domain of the account's company, if it signs in that way.
        /// </summary>
        public string EnterpriseDomain { get; set; }

        public List<FolderNode> Folders { get; set; } = new List<FolderNode>();

        public List<PasswordRecord> PasswordRecords { get; set; } = new List<PasswordRecord>();

        public string PasswordHash { get; set; }

        /// <summary>
        /// The folder of each record in a folder, by record UID.
        /// </summary>
        public Dictionary<string, string> RecordFolders { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// A new device must have the account's data key shared with it before it reads the vault.
        /// </summary>
        public bool RequireDataKeyApproval { get; set; }

        /// <summary>
        /// A new device must be approved before it signs in.
        /// </summary>
        public bool RequireDeviceApproval { get; set; }

        /// <summary>
        /// The base-32 secret of the account's authenticator; empty for no second factor.
        /// </summary>
        public string TwoFactorSecret { get; set; }

        public List<TypedRecord> TypedRecords { get; set; } = new List<TypedRecord>();

        public string Username { get; set; }

        internal KeeperCloudDevice Device(string token)
            => this.Devices.FirstOrDefault(d => d.TokenHash == Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token ?? string.Empty))));
    }

    /// <summary>
    /// A device that signed in to an account.
    /// </summary>
    public class KeeperCloudDevice
    {
        public string ApprovalCodeHash { get; set; }

        public bool ApprovalRequested { get; set; }

        public bool Approved { get; set; }

        public bool DataKeyRequested { get; set; }

        public bool HasDataKey { get; set; }

        public string Name { get; set; }

        public string TokenHash { get; set; }

        public DateTime? TwoFactorExpires { get; set; }
    }

    /// <summary>
    /// An e-mail of the service.
    /// </summary>
    public class KeeperCloudMessage
    {
        public string Body { get; set; }

        public string Code { get; set; }

        public string Subject { get; set; }

        public string To { get; set; }
    }
}
