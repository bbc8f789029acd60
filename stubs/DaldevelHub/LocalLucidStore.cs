// Stand-in for the sign-in service of the Hub ("Lucid"): the accounts, their key pairs and tokens, kept in one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Daldevel.Cryptography;
using Daldevel.Hub.Lucid.Clients;
using Daldevel.RemoteDesktopManager.Kernel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Hub.Clients
{
    /// <summary>
    /// The local sign-in service, one for the machine, kept in
    /// <c>$XDG_DATA_HOME/Client/LocalLucid/accounts.json</c>: each account has a P-256 key pair,
    /// its refresh and access tokens (kept as SHA-256 hashes; an access token lasts one hour)
    /// and its private key encrypted with the key of each device that signed in.
    /// </summary>
    public class LocalLucidStore
    {
        public static readonly LocalLucidStore Instance = new LocalLucidStore();

        private static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);

        private readonly object fileLock = new object();

        private LocalLucidStore()
        {
        }

        public string FileName => Path.Combine(FileService.LocalApplicationDirectory, "LocalLucid", "accounts.json");

        /// <summary>
        /// The account signed in with <paramref name="authorization"/> ("Bearer &lt;access token&gt;"),
        /// or null.
        /// </summary>
        public LucidAccount FindAccount(string authorization)
        {
            const string scheme = "Bearer ";
            if (authorization == null || !authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var hash = Hash(authorization.Substring(scheme.Length).Trim());
            return this.Work(accounts => (accounts.FirstOrDefault(a => a.AccessTokens.Any(t => t.Hash == hash && t.Expires > DateTime.UtcNow)), false));
        }

        /// <summary>
        /// The account of <paramref name="email"/> (compared without case), made with a new key
        /// pair the first time.
        /// </summary>
        public LucidAccount GetOrCreateAccount(string email)
        {
            return this.Work(accounts =>
            {
                var account = accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
                if (account != null)
                {
                    return (account, false);
                }

                var keyPair = Managed.GenerateKeyPair();
                account = new LucidAccount
                {
                    Id = Guid.NewGuid(),
                    Email = email,
                    Name = email.Split('@')[0],
                    PublicKey = Convert.ToBase64String(keyPair.PublicKey),
                    PrivateKey = Convert.ToBase64String(keyPair.PrivateKey),
                };
                accounts.Add(account);
                return (account, true);
            });
        }

        /// <summary>
        /// Answers a call of <see cref="LucidClient"/> made with <paramref name="authorization"/>.
        /// </summary>
        public object Invoke(string operation, string authorization, JArray arguments)
        {
            var account = this.FindAccount(authorization) ?? throw new LocalHubException(401, "No valid session.");

            if (operation != nameof(LucidClient.ApiV1AccountEncryptionContext))
            {
                throw new LocalHubException(404, "No such call: " + operation);
            }

            var deviceKeyId = arguments.Count > 0 ? arguments[0].Value<string>() : null;
            if (deviceKeyId == null || !account.DeviceKeys.TryGetValue(deviceKeyId, out var encrypted))
            {
                throw new LocalHubException(404, "This device keeps no key of the account.");
            }

            return new EncryptionContext { DeviceEncryptedPrivateKey = encrypted };
        }

        /// <summary>
        /// A new refresh token of the account.
        /// </summary>
        public string IssueRefreshToken(Guid accountId)
        {
            var token = NewToken();
            this.Work(accounts =>
            {
                accounts.Single(a => a.Id == accountId).RefreshTokens.Add(Hash(token));
                return (true, true);
            });
            return token;
        }

        /// <summary>
        /// Trades a refresh token for a new refresh token and an access token; an unknown token
        /// gives nulls.
        /// </summary>
        public (string RefreshToken, string AccessToken) Refresh(string refreshToken)
        {
            if (string.IsNullOrEmpty(refreshToken))
            {
                return (null, null);
            }

            var hash = Hash(refreshToken);
            var newRefreshToken = NewToken();
            var accessToken = NewToken();
            var found = this.Work(accounts =>
            {
                var account = accounts.FirstOrDefault(a => a.RefreshTokens.Contains(hash));
                if (account == null)
                {
                    return (false, false);
                }

                account.RefreshTokens.Remove(hash);
                account.RefreshTokens.Add(Hash(newRefreshToken));
                account.AccessTokens.RemoveAll(t => t.Expires <= DateTime.UtcNow);
                account.AccessTokens.Add(new LucidToken { Hash = Hash(accessToken), Expires = DateTime.UtcNow + AccessTokenLifetime });
                return (true, true);
            });

            return found ? (newRefreshToken, accessToken) : (null, null);
        }

        /// <summary>
        /// Keeps the account's private key encrypted with the key of a device, for the account
        /// signed in with <paramref name="accessToken"/>.
        /// </summary>
        public void SaveDeviceKey(string accessToken, string deviceKeyId, string deviceEncryptedPrivateKey)
        {
            var hash = Hash(accessToken);
            this.Work(accounts =>
            {
                var account = accounts.FirstOrDefault(a => a.AccessTokens.Any(t => t.Hash == hash && t.Expires > DateTime.UtcNow))
                    ?? throw new LocalHubException(401, "No valid session.");
                account.DeviceKeys[deviceKeyId] = deviceEncryptedPrivateKey;
                return (true, true);
            });
        }

        private static string Hash(string token) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token ?? string.Empty)));

        private static string NewToken() => Daldevel.Cryptography.Utils.EncodeToBase64UrlString(RandomNumberGenerator.GetBytes(32));

        private T Work<T>(Func<List<LucidAccount>, (T Result, bool Changed)> work)
        {
            lock (this.fileLock)
            {
                var fileName = this.FileName;
                var accounts = File.Exists(fileName)
                    ? JsonConvert.DeserializeObject<List<LucidAccount>>(File.ReadAllText(fileName), LocalHubServer.JsonSettings)
                    : new List<LucidAccount>();
                var (result, changed) = work(accounts);

                if (changed)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    File.WriteAllText(fileName + ".new", JsonConvert.SerializeObject(accounts, Formatting.Indented, LocalHubServer.JsonSettings));
                    File.Move(fileName + ".new", fileName, true);
                }

                return result;
            }
        }

        public class LucidAccount
        {
            public List<LucidToken> AccessTokens { get; set; } = new List<LucidToken>();

            /// <summary>
            /// The private key encrypted with each device's key, base64url, by device key ID.
            /// </summary>
            public Dictionary<string, string> DeviceKeys { get; set; } = new Dictionary<string, string>();

            public string Email { get; set; }

            public Guid Id { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// PKCS#8, base64.
            /// </summary>
            public string PrivateKey { get; set; }

            /// <summary>
            /// SubjectPublicKeyInfo, base64.
            /// </summary>
            public string PublicKey { get; set; }

            public List<string> RefreshTokens { get; set; } = new List<string>();
        }

        public class LucidToken
        {
            public DateTime Expires { get; set; }

            public string Hash { get; set; }
        }
    }
}
