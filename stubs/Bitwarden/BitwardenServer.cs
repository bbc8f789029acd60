// Stand-in for the Bitwarden server: accounts and their vault items kept in one JSON file per server address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Bitwarden.Server
{
    /// <summary>
    /// A Bitwarden server, kept in <c>$XDG_DATA_HOME/Client/Bitwarden/&lt;server&gt;/vault.json</c>.
    /// Signing in gives the items of the account's vault. The first sign-in with an e-mail
    /// address the server does not know creates that account, with the password given and an
    /// API key (client ID and secret) of its own; later sign-ins check them.
    /// </summary>
    public class BitwardenServer
    {
        public const string DefaultUrl = "https://vault.bitwarden.com";

        private static readonly object FileLock = new object();

        public BitwardenServer(string url)
        {
            var uri = new Uri(string.IsNullOrWhiteSpace(url) ? DefaultUrl : url.Trim());
            this.FileName = Path.Combine(FileService.LocalApplicationDirectory, "Bitwarden", uri.Authority.Replace(':', '_').ToLowerInvariant(), "vault.json");
        }

        public string FileName { get; }

        /// <summary>
        /// Signs in with the account's e-mail address and master password and returns its items.
        /// </summary>
        /// <exception cref="UnauthorizedAccessException">The password is wrong.</exception>
        public VaultItem[] LogIn(string email, string password)
            => this.Use(accounts => SignIn(accounts, email, password));

        /// <summary>
        /// Signs in with the account's API key, then unlocks the vault with the master password,
        /// and returns its items.
        /// </summary>
        /// <exception cref="UnauthorizedAccessException">The key or the password is wrong.</exception>
        public VaultItem[] LogInWithApiKey(string clientId, string clientSecret, string password)
            => this.Use(accounts =>
            {
                var account = accounts.FirstOrDefault(a => a.ClientId == clientId && a.ClientSecret == clientSecret);
                if (account == null || !Verify(account, password))
                {
                    throw new UnauthorizedAccessException("The API key or the password is wrong.");
                }

                return account;
            });

        /// <summary>
        /// Adds an item to the vault of the account (as the Bitwarden apps do) and returns it.
        /// </summary>
        public VaultItem AddItem(string email, string password, string name, string userName, string itemPassword)
        {
            var item = new VaultItem { Id = Guid.NewGuid().ToString(), Name = name, UserName = userName, Password = itemPassword };
            this.Use(accounts =>
            {
                var account = SignIn(accounts, email, password);
                account.Items.Add(item);
                return account;
            });
            return item;
        }

        private static StoredAccount SignIn(List<StoredAccount> accounts, string email, string password)
        {
            if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password))
            {
                throw new UnauthorizedAccessException("An e-mail address and a password are needed.");
            }

            var account = accounts.FirstOrDefault(a => string.Equals(a.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
            if (account == null)
            {
                account = new StoredAccount { Email = email.Trim(), ClientId = "user." + Guid.NewGuid(), ClientSecret = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)) };
                account.PasswordSalt = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                account.PasswordHash = Hash(password, account.PasswordSalt);
                accounts.Add(account);
            }
            else if (!Verify(account, password))
            {
                throw new UnauthorizedAccessException("The e-mail address or the password is wrong.");
            }

            return account;
        }

        private static string Hash(string password, string salt)
            => Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, Convert.FromHexString(salt), 100000, HashAlgorithmName.SHA256, 32));

        private static bool Verify(StoredAccount account, string password)
            => !string.IsNullOrEmpty(password) && CryptographicOperations.FixedTimeEquals(Convert.FromHexString(Hash(password, account.PasswordSalt)), Convert.FromHexString(account.PasswordHash));

        /// <summary>
        /// Reads the accounts, runs the action, writes them back and gives the items of the
        /// account the action returns.
        /// </summary>
        private VaultItem[] Use(Func<List<StoredAccount>, StoredAccount> action)
        {
            lock (FileLock)
            {
                var accounts = File.Exists(this.FileName) ? JsonSerializer.Deserialize<List<StoredAccount>>(File.ReadAllText(this.FileName)) : new List<StoredAccount>();
                var account = action(accounts);
                Directory.CreateDirectory(Path.GetDirectoryName(this.FileName));
                File.WriteAllText(this.FileName, JsonSerializer.Serialize(accounts));
                return account.Items.Select(item => new VaultItem { Id = item.Id, Name = item.Name, UserName = item.UserName, Password = item.Password }).ToArray();
            }
        }

        private class StoredAccount
        {
            public string ClientId { get; set; }

            public string ClientSecret { get; set; }

            public string Email { get; set; }

            public List<VaultItem> Items { get; set; } = new List<VaultItem>();

            public string PasswordHash { get; set; }

            public string PasswordSalt { get; set; }
        }
    }

    /// <summary>
    /// A login item of a Bitwarden vault.
    /// </summary>
    public class VaultItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }

        public string UserName { get; set; }
    }
}
