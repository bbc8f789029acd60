// Stand-in for the 1Password web client (PasswordManagerAccess.OnePassword): sign-in and vault reads over a file-backed account store.
namespace PasswordManagerAccess.OnePassword
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text.Json;
    using Daldevel.RemoteDesktopManager.Kernel;

    /// <summary>
    /// The 1Password web client. The accounts of a 1Password server (by its domain, e.g.
    /// my.1password.com) are kept in <c>$XDG_DATA_HOME/Client/OnePassword/&lt;domain&gt;/accounts.json</c>.
    /// The first sign-in with an e-mail address the server does not know creates that account,
    /// with the password and secret key given and an empty "Private" vault; later sign-ins check
    /// them.
    /// </summary>
    public static class Client
    {
        private const string UuidAlphabet = "abcdefghijklmnopqrstuvwxyz0123456789";

        private static readonly object FileLock = new object();

        /// <summary>
        /// A new device UUID: 26 random lower-case letters and digits.
        /// </summary>
        public static string GenerateRandomUuid()
            => new string(Enumerable.Range(0, 26).Select(_ => UuidAlphabet[RandomNumberGenerator.GetInt32(UuidAlphabet.Length)]).ToArray());

        /// <summary>
        /// Signs in to the account on the server of <paramref name="domain"/> from the device.
        /// </summary>
        /// <exception cref="UnauthorizedAccessException">The password or the secret key is wrong.</exception>
        public static Session LogIn(string username, string password, string accountKey, string uuid, string domain)
        {
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(password) || string.IsNullOrWhiteSpace(accountKey) || string.IsNullOrWhiteSpace(uuid))
            {
                throw new UnauthorizedAccessException("An e-mail address, a password, a secret key and a device are needed.");
            }

            Use(domain, accounts =>
            {
                var account = accounts.FirstOrDefault(a => string.Equals(a.Username, username.Trim(), StringComparison.OrdinalIgnoreCase));
                if (account == null)
                {
                    account = new StoredAccount { Username = username.Trim(), Salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)) };
                    account.Hash = Hash(password, accountKey, account.Salt);
                    account.Vaults.Add(new StoredVault { Id = Guid.NewGuid().ToString("N"), Name = "Private" });
                    accounts.Add(account);
                }
                else if (!CryptographicOperations.FixedTimeEquals(Convert.FromHexString(Hash(password, accountKey, account.Salt)), Convert.FromHexString(account.Hash)))
                {
                    throw new UnauthorizedAccessException("The password or the secret key is wrong.");
                }

                return true;
            });
            return new Session(domain, username.Trim());
        }

        /// <summary>
        /// The vaults of the signed-in account.
        /// </summary>
        public static VaultInfo[] ListAllVaults(Session session)
            => Use(session.Domain, accounts => Find(accounts, session).Vaults.Select(vault => new VaultInfo { Id = vault.Id, Name = vault.Name }).ToArray());

        /// <summary>
        /// The entries of the vault.
        /// </summary>
        public static Account[] GetAccounts(VaultInfo vault, Session session)
            => Use(session.Domain, accounts => Find(accounts, session).Vaults.Where(v => v.Id == vault.Id).SelectMany(v => v.Accounts).ToArray());

        private static StoredAccount Find(List<StoredAccount> accounts, Session session)
            => accounts.First(a => string.Equals(a.Username, session.Username, StringComparison.OrdinalIgnoreCase));

        private static string Hash(string password, string accountKey, string salt)
            => Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(password + "\n" + accountKey.Trim().ToUpperInvariant(), Convert.FromHexString(salt), 100000, HashAlgorithmName.SHA256, 32));

        private static T Use<T>(string domain, Func<List<StoredAccount>, T> action)
        {
            var fileName = Path.Combine(FileService.LocalApplicationDirectory, "OnePassword", domain.Replace(':', '_').ToLowerInvariant(), "accounts.json");
            lock (FileLock)
            {
                var accounts = File.Exists(fileName) ? JsonSerializer.Deserialize<List<StoredAccount>>(File.ReadAllText(fileName)) : new List<StoredAccount>();
                var result = action(accounts);
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                File.WriteAllText(fileName, JsonSerializer.Serialize(accounts));
                return result;
            }
        }

        private class StoredAccount
        {
            public string Hash { get; set; }

            public string Salt { get; set; }

            public string Username { get; set; }

            public List<StoredVault> Vaults { get; set; } = new List<StoredVault>();
        }

        private class StoredVault
        {
            public List<Account> Accounts { get; set; } = new List<Account>();

            public string Id { get; set; }

            public string Name { get; set; }
        }
    }

    /// <summary>
    /// An entry of a 1Password vault.
    /// </summary>
    public class Account
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }
    }

    /// <summary>
    /// A vault of a 1Password account.
    /// </summary>
    public class VaultInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
