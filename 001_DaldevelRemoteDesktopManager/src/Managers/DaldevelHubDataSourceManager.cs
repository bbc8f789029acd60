/*
 * Loads and saves remote-desktop data directly on a Hub server, converting between Hub entries and
 * local Connection objects. A connect method must run first: it registers a HubClient and the
 * decrypted hub key in static caches under the data source ID and the user's vault ID, and nearly
 * every other member reads them back through GetClient and GetHubKey. GetConnections decrypts a
 * vault's entries, rebuilds folder paths from parent IDs, applies permissions and can migrate V1
 * data. SaveConnection goes the other way, encrypting values with per-entry keys. Per-data-source
 * caches for keys, users, vaults and states live until LogOff.
 */
using Daldevel.Cryptography;
using Daldevel.Hub.Clients;
using Daldevel.Hub.Lucid.Clients;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Hub;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.Connections.Attributes;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    using Utils = Daldevel.Cryptography.Utils;

    /// <summary>
    /// Helper manager to directly load and save on a Hub instance.
    /// </summary>
    public static class DaldevelHubDataSourceManager
    {

        #region Fields

        /// <summary>
        /// Groups returned by the server, cached per data source ID by GetGroups and dropped by
        /// LogOff.
        /// </summary>
        private static readonly HubCache<ICollection<Group>> groupsCache;

        /// <summary>
        /// Authenticated HubClient per ID. The connect methods register the same client under both
        /// the data source ID and the user's vault ID, and GetClient reads it back.
        /// </summary>
        private static readonly HubCache<HubClient> hubClients;

        /// <summary>
        /// Decrypted hub key per ID, used to encrypt and decrypt entry data, attachments, handbook
        /// pages, overrides and opened-entry logs. GetHubKey returns null when it is absent, which
        /// HasHubKey and ConnectOffline test.
        /// </summary>
        private static readonly HubCache<byte[]> hubKeys;

        /// <summary>
        /// Server version parsed from the health endpoint at connect time, read by
        /// IsSupportedByServerSince.
        /// </summary>
        private static readonly HubCache<Version> hubVersions;

        /// <summary>
        /// Per-entry password keys keyed by data source, vault and entry.
        /// GetConnectionPasswordInformation fills them from the server, and
        /// ConvertConnectionToEntryForTransfer fills them with freshly generated keys.
        /// </summary>
        private static readonly HubConnectionCache<EntryPassword> passwordKeys;

        /// <summary>
        /// Per-entry sensitive keys keyed by data source, vault and entry, filled the same way as
        /// the password keys by GetConnectionSensitiveInformation and
        /// ConvertConnectionToEntryForTransfer.
        /// </summary>
        private static readonly HubConnectionCache<EntrySensitive> sensitiveKeys;

        /// <summary>
        /// One shared snapshot for every data source ID, holding the transaction states last
        /// fetched by GetTransactionStates stamped with the fetch time. HasSystemChanged and
        /// HasVaultChanged reuse it while it is at most TRANSACTION_STATES_MIN_OFFSET_MS old.
        /// </summary>
        private static readonly TimestampTransactionStates timestampTransactionStates;

        /// <summary>
        /// Transaction states per data source. GetCachedTransactionStates creates them empty on
        /// first read, and SetSystemTransactionState and SetVaultTransactionState update them piece
        /// by piece.
        /// </summary>
        private static readonly HubCache<TransactionStates> transactionStatesCache;

        /// <summary>
        /// Decrypted user entry overrides per data source. The cache is invalidated after each add
        /// or delete, so the next GetUserConnectionOverrides refetches from the server.
        /// </summary>
        private static readonly HubCache<List<BaseConnectionOverride>> userConnectionOverrideCache;

        /// <summary>
        /// Users history indexed by user ID per data source, used to turn audit user IDs into names
        /// and emails.
        /// </summary>
        private static readonly HubCache<Dictionary<Guid, UserHistory>> userHistoryCache;

        /// <summary>
        /// Current authenticated user per data source, loaded once by GetCurrentUserFromCache.
        /// </summary>
        private static readonly HubCache<AuthenticatedUser> usersCache;

        /// <summary>
        /// Vaults keyed by data source and vault ID. MigrateEntries removes its vault so the next
        /// GetVault reloads the migrated version.
        /// </summary>
        private static readonly HubVaultCache<Vault> vaultsCache;

        /// <summary>
        /// Upper bound for the parent walk in the entry-list BuildConnectionGroup; see that method
        /// for the exact cut-off.
        /// </summary>
        private const int MAX_NESTED_FOLDERS = 20;

        /// <summary>
        /// Age in milliseconds under which the transaction state snapshot is reused instead of
        /// asking the server again.
        /// </summary>
        private const int TRANSACTION_STATES_MIN_OFFSET_MS = 1000;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates every cache before first use and registers CustomUtf8EncodingProvider with
        /// System.Text.Encoding. A static constructor runs once per type, so the provider is
        /// registered a single time per process.
        /// </summary>
        static DaldevelHubDataSourceManager()
        {
            groupsCache = new HubCache<ICollection<Group>>();
            hubClients = new HubCache<HubClient>();
            hubKeys = new HubCache<byte[]>();
            hubVersions = new HubCache<Version>();
            passwordKeys = new HubConnectionCache<EntryPassword>();
            sensitiveKeys = new HubConnectionCache<EntrySensitive>();
            timestampTransactionStates = new TimestampTransactionStates();
            transactionStatesCache = new HubCache<TransactionStates>();
            userConnectionOverrideCache = new HubCache<List<BaseConnectionOverride>>();
            userHistoryCache = new HubCache<Dictionary<Guid, UserHistory>>();
            usersCache = new HubCache<AuthenticatedUser>();
            vaultsCache = new HubVaultCache<Vault>();

            System.Text.Encoding.RegisterProvider(new Business.DataSources.CustomUtf8EncodingProvider());
        }

        #endregion

        #region Properties

        /// <summary>
        /// True when the data source currently selected in ConnectionManager is a Hub connection
        /// data source.
        /// </summary>
        public static bool IsCurrentDataSource
        {
            get { return ConnectionManager.DataSource is HubConnectionDataSource; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Pushes a connection into the user's recent entries on the server, stamped with the local
        /// time; shortcuts are skipped.
        /// </summary>
        public static void AddRecentlyUsed(Guid dataSourceID, Guid repositoryID, Guid userID, Connection connection)
        {
            if (connection.ConnectionType == ConnectionType.Shortcut)
            {
                return;
            }

            // Converted without sensitive or password values. The empty connection list makes the
            // parent lookup find nothing. The conversion still resets the connection's security
            // and repository ID in place.
            var entry = ConvertConnectionToEntry(dataSourceID, repositoryID, connection, true, Array.Empty<Connection>());
            var recentEntry = new RecentEntry
            {
                EntryId = connection.ID,
                VaultId = repositoryID,
                Entry = entry,
                Date = DateTime.Now
            };
            GetClient(dataSourceID).PutUserRecentEntries(userID, recentEntry);
        }

        /// <summary>
        /// Encrypts an override with the hub key, stores it on the server for the current user and
        /// entry, then drops the cached override list.
        /// </summary>
        public static void AddUserConnectionOverride(Guid dataSourceID, Guid repositoryID, BaseConnectionOverride connectionOverride)
        {
            var client = GetClient(dataSourceID);
            var user = GetCurrentUserFromCache(dataSourceID);

            var entryOverride = ConvertConnectionOverrideToEntryOverride(dataSourceID, repositoryID, connectionOverride);
            client.PutUserEntryOverride(user.Id, repositoryID, connectionOverride.ConnectionID, entryOverride);

            // Without this removal, GetUserConnectionOverrides would keep returning the list
            // cached before the change.
            userConnectionOverrideCache.Remove(dataSourceID);
        }

        public static void CheckIn(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            GetClient(dataSourceId).PutEntryStateCheckin(repositoryId, connectionId);
        }

        /// <summary>
        /// Checks an entry out on the server. The entry name is taken from the connection loaded in
        /// ConnectionManager or PrivateConnectionManager.
        /// </summary>
        public static void CheckOut(Guid dataSourceId, Guid repositoryId, Guid connectionId, string comment, DateTime? expirationDate)
        {
            var client = GetClient(dataSourceId);
            var connection = FindConnectionFromId(connectionId);

            var entryState = new EntryState
            {
                EntryId = connectionId,
                VaultId = repositoryId,
                Audit = new Audit(),
                EntryName = connection.Name,
                Comment = comment,
                ExpirationDate = expirationDate
            };

            client.PutEntryStateCheckout(repositoryId, connectionId, entryState);
        }

        /// <summary>
        /// True only for an HTTP 200 answer.
        /// </summary>
        public static bool ClearConnectionHistory(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            return GetClient(dataSourceID).DeleteEntryHistory(repositoryID, connectionID).StatusCode == 200;
        }

        public static void ClearRecentlyUsed(Guid dataSourceID, Guid userID)
        {
            GetClient(dataSourceID).DeleteUserRecentEntries(userID);
        }

        /// <summary>
        /// Removes the opened-entry record written by OpenConnection, whose ID is the log's
        /// ResultID.
        /// </summary>
        public static void CloseConnection(Guid dataSourceID, LogConnectionClosedInfo log)
        {
            GetClient(dataSourceID).DeleteOpenEntry(log.ResultID.ToGuid());
        }

        /// <summary>
        /// Interactive login. It fetches server health and pre-login data, recovers the hub key
        /// from the user's encrypted private key, and logs in. It then stores context JSON on the
        /// data source so ConnectOffline can later recover the key without the server.
        /// </summary>
        public static bool Connect(HubConnectionDataSource dataSource, string privateKeyBase64Url, byte[] privateKeyBytes)
        {
            // The HttpClient carries the data source's web authentication through
            // HubClientDelegate. It is also reused for the Lucid encryption context request below.
            var hubClient = CreateHttpClient(dataSource);
            var client = new HubClient(dataSource.HubHost, hubClient);

            AuthenticationResult preLoginResult;
            Version version;

            // Only ApiException is caught here; HandlePreLoginException shows the matching message
            // before false is returned.
            try
            {
                var healthz = client.GetHealthz();
                preLoginResult = client.PreLogin();
                version = Version.Parse(healthz.Version);
            }
            catch (ApiException e)
            {
                HandlePreLoginException(e);
                return false;
            }

            // DecryptHubKey caches the hub key under both IDs and shows its own messages on
            // failure.
            if (!DecryptHubKey(dataSource, preLoginResult, privateKeyBase64Url, privateKeyBytes))
            {
                return false;
            }

            // A non-200 login leaves the hub key cached but registers no client, so GetClient
            // still throws for this ID.
            if (client.Login().StatusCode != 200)
            {
                return false;
            }

            // ConnectOffline later deserializes these two JSON strings. The encryption context is
            // fetched here, after login succeeded.
            dataSource.LucidEncryptionContextJson = JsonManager.SaveObjectToString(GetLucidEncryptionContext(dataSource, hubClient), Newtonsoft.Json.Formatting.None);
            dataSource.HubContextJson = JsonManager.SaveObjectToString(preLoginResult, Newtonsoft.Json.Formatting.None);

            // The client, and below it the version, are registered under the data source ID and
            // under the authenticated user's vault ID. Members called with either ID therefore
            // reach the same session.
            SetClient(dataSource.ID, client);
            SetClient(preLoginResult.AuthenticatedUser.VaultId, client);

            SetVersion(dataSource.ID, version);
            SetVersion(preLoginResult.AuthenticatedUser.VaultId, version);

            return true;
        }

        /// <summary>
        /// Non-interactive login. It uses the locally stored device key and the web refresh token
        /// instead of a password-protected private key.
        /// </summary>
        public static bool ConnectFromDeviceKey(HubConnectionDataSource dataSource)
        {
            // Both the device key and a refresh token are required before any request is made.
            if (LucidManager.GetDeviceKey() == null || dataSource.WebAuthentication.RefreshToken == null)
            {
                return false;
            }

            var hubClient = CreateHttpClient(dataSource);
            var client = new HubClient(dataSource.HubHost, hubClient);
            // Stays 0.0 when the health call fails, because only the encryption context is
            // required to continue.
            var version = new Version();

            EncryptionContext ctx = null;
            
            // The encryption context is requested before health, and a failure in either is only
            // logged. A failed health call after a successful context still lets the login go on.
            try
            {
                ctx = GetLucidEncryptionContext(dataSource, hubClient);
                var healthz = client.GetHealthz();
                version = Version.Parse(healthz.Version);
            }
            catch (Exception e)
            {
                LogManager.LogError(e);
            }

            // Without an encryption context, the device-encrypted private key can't be reached.
            if (ctx == null)
            {
                return false;
            }

            AuthenticationResult preLoginResult;

            try
            {
                preLoginResult = client.PreLogin();
            }
            catch (ApiException e)
            {
                HandlePreLoginException(e);
                return false;
            }

            if (!DecryptHubKeyViaDeviceKey(dataSource, preLoginResult, ctx))
            {
                return false;
            }

            if (client.Login().StatusCode != 200)
            {
                return false;
            }
            else
            {
                // Saved only after a successful login, for later use by ConnectOffline.
                dataSource.LucidEncryptionContextJson = JsonManager.SaveObjectToString(ctx, Newtonsoft.Json.Formatting.None);
                dataSource.HubContextJson = JsonManager.SaveObjectToString(preLoginResult, Newtonsoft.Json.Formatting.None);
            }

            SetClient(dataSource.ID, client);
            SetClient(preLoginResult.AuthenticatedUser.VaultId, client);

            SetVersion(dataSource.ID, version);
            SetVersion(preLoginResult.AuthenticatedUser.VaultId, version);

            return true;
        }

        /// <summary>
        /// Restores the hub key without network access from the context JSON saved by a previous
        /// online connect. No client is registered, so server-backed members still throw until a
        /// real connect.
        /// </summary>
        public static bool ConnectOffline(HubConnectionDataSource sharedDataSource)
        {
            if (sharedDataSource == null)
            {
                return false;
            }

            // A key already cached for this ID means nothing more is needed.
            if (GetHubKey(sharedDataSource.ID) != null)
            {
                return true;
            }

            // Both saved JSON strings are needed: the pre-login result holds the encrypted hub
            // key, and the context holds the device-encrypted private key.
            if (string.IsNullOrEmpty(sharedDataSource.HubContextJson) 
                || string.IsNullOrEmpty(sharedDataSource.LucidEncryptionContextJson)
                )
            {
                return false;
            }

            // The saved context is decrypted through the same device-key path as an online device
            // login, which also caches the key under the saved vault ID.
            var hubContext = JsonManager.LoadObjectFromString<AuthenticationResult>(sharedDataSource.HubContextJson);
            var ctx = JsonManager.LoadObjectFromString<EncryptionContext>(sharedDataSource.LucidEncryptionContextJson);

            return DecryptHubKeyViaDeviceKey(sharedDataSource, hubContext, ctx);
        }

        /// <summary>
        /// A private vault data source has no saved context of its own. It counts as connected
        /// offline only when a hub key was already cached under its ID.
        /// </summary>
        public static bool ConnectOffline(HubPrivateConnectionDataSource userDataSource)
        {
            if (userDataSource == null)
            {
                return false;
            }

            return GetHubKey(userDataSource.ID) != null;
        }

        /// <summary>
        /// Connects with an application key sent in an AppUser authorization header, with no web
        /// authentication handler. The pre-login's encrypted hub key is decrypted with the given
        /// private key bytes.
        /// </summary>
        public static bool ConnectWithApplicationPassword(HubConnectionDataSource dataSource, string applicationKey, byte[] privateKeyBytes)
        {
            var httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromMinutes(30),
                DefaultRequestHeaders =
                {
                    Authorization = new AuthenticationHeaderValue("AppUser", applicationKey)
                },
            };
            // The platform header holds the numeric value of HubPlatform.Rdm as text.
            httpClient.DefaultRequestHeaders.Add("hub-platform", ((int) Daldevel.Hub.Clients.HubPlatform.Rdm).ToString());
            httpClient.DefaultRequestHeaders.UserAgent.Clear();
            httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(UIResources.lblRDM, ApplicationManager.Version));

            var client = new HubClient(dataSource.HubHost, httpClient);

            // Exceptions from these two calls aren't caught here and reach the caller.
            var preLoginResult = client.PreLogin();
            var healthz = client.GetHealthz();

            // A missing user, a missing encrypted key or a disabled user ends the attempt with
            // false and no message.
            if (preLoginResult?.AuthenticatedUser == null
                || preLoginResult.EncryptedHubKey == null
                || !preLoginResult.AuthenticatedUser.IsEnabled)
            {
                return false;
            }

            byte[] hubKeyBytes;

            try
            {
                // Any decryption exception is swallowed and reported as false.
                hubKeyBytes = Managed.Decrypt(Utils.DecodeFromBase64(preLoginResult.EncryptedHubKey), privateKeyBytes);
            }
            catch
            {
                return false;
            }

            if (hubKeyBytes == null)
            {
                return false;
            }
            
            var version = Version.Parse(healthz.Version);

            // Client, key and version are cached for both IDs before login, so they stay cached
            // even when the login status below is not 200.
            SetClient(dataSource.ID, client);
            SetClient(preLoginResult.AuthenticatedUser.VaultId, client);

            SetHubKey(dataSource.ID, hubKeyBytes);
            SetHubKey(preLoginResult.AuthenticatedUser.VaultId, hubKeyBytes);

            SetVersion(dataSource.ID, version);
            SetVersion(preLoginResult.AuthenticatedUser.VaultId, version);

            // The result depends only on the login status code.
            return client.Login().StatusCode == 200;
        }

        /// <summary>
        /// Creation goes through the same PUT as an update, keyed by the handbook's ID.
        /// </summary>
        public static void CreateHandbookPage(Guid dataSourceID, Guid repositoryID, Guid connectionID, Business.Connections.ConnectionHandbookPage handbook)
        {
            UpdateHandbookPage(dataSourceID, repositoryID, connectionID, handbook);
        }

        /// <summary>
        /// Restores the per-entry keys that ConvertEntryToCommonConnection wrapped with the hub
        /// key; an empty wrapped key yields null.
        /// </summary>
        public static void DecryptHubConnectionKeys(Guid dataSourceID, Connection connection)
        {
            connection.Hub.SensitiveKey = DecryptHubConnectionKey(dataSourceID, connection.Hub.EncryptedSensitiveKey);
            connection.Hub.PasswordKey = DecryptHubConnectionKey(dataSourceID, connection.Hub.EncryptedPasswordKey);
        }

        /// <summary>
        /// Recovers the hub key with a user private key in three steps. The private key is
        /// decrypted from its base64url form with privateKeyBytes, re-encrypted for the device key,
        /// and then used to decrypt the hub key from the pre-login result.
        /// </summary>
        public static bool DecryptHubKey(HubConnectionDataSource dataSource, AuthenticationResult preLoginResult, string privateKeyBase64Url, byte[] privateKeyBytes)
        {
            var hasAuthenticatedUser = preLoginResult?.AuthenticatedUser != null;
            var hasKey = preLoginResult?.EncryptedHubKey != null;
            var isEnabled = preLoginResult?.AuthenticatedUser?.IsEnabled ?? false;

            // Each flag is listed in the message, so the user sees which of the three checks
            // failed.
            if (!hasAuthenticatedUser || !hasKey || !isEnabled)
            {
                UIManager.ShowErrorDetailMessage(MsgResources.AccessDenied, new[]
                {
                    $"User found: {hasAuthenticatedUser}",
                    $"Key found:{hasKey}",
                    $"User enabled:{isEnabled}"
                });
                return false;
            }

            byte[] hubKey;

            try
            {
                var privateKey = Managed.DecryptAsymmetric(Daldevel.Cryptography.Utils.DecodeFromBase64Url(privateKeyBase64Url), privateKeyBytes);
                // Runs before the hub key is decrypted, so the device copy is updated even if the
                // next step throws.
                dataSource.WebAuthentication.ReEncryptWithDeviceKey(privateKey);
                hubKey = Managed.DecryptAsymmetric(Daldevel.Cryptography.Utils.DecodeFromBase64(preLoginResult.EncryptedHubKey), privateKey);
            }
            catch (Exception)
            {
                UIManager.ShowMessage(MsgResources.InvitationStateInvalidPleaseContactYourAdministratorToRequestAnInvitation);
                return false;
            }

            if (hubKey == null)
            {
                UIManager.ShowMessage(MsgResources.UnknownError);
                return false;
            }

            // Cached under both the data source ID and the user's vault ID, matching how the
            // connect methods register the client.
            SetHubKey(dataSource.ID, hubKey);
            SetHubKey(preLoginResult.AuthenticatedUser.VaultId, hubKey);
            
            return true;
        }

        /// <summary>
        /// Same recovery as DecryptHubKey, but the private key comes from the context's
        /// device-encrypted copy, decrypted with the local device key, so no user input is needed.
        /// </summary>
        public static bool DecryptHubKeyViaDeviceKey(HubConnectionDataSource dataSource, AuthenticationResult preLoginResult, EncryptionContext ctx)
        {
            var hasAuthenticatedUser = preLoginResult?.AuthenticatedUser != null;
            var hasKey = preLoginResult?.EncryptedHubKey != null;
            var isEnabled = preLoginResult?.AuthenticatedUser?.IsEnabled ?? false;

            if (!hasAuthenticatedUser || !hasKey || !isEnabled)
            {
                UIManager.ShowErrorDetailMessage(MsgResources.AccessDenied, new[]
                {
                    $"User found: {hasAuthenticatedUser}",
                    $"Key found:{hasKey}",
                    $"User enabled:{isEnabled}"
                });
                return false;
            }

            LucidDeviceKey devKey = LucidManager.GetDeviceKey();

            if (devKey == null)
            {
                // No device key means failure without a message.
                return false;
            }

            byte[] hubKey;

            try
            {
                var privateKey = Managed.Decrypt(Utils.DecodeFromBase64Url(ctx.DeviceEncryptedPrivateKey), Utils.DecodeFromBase64Url(devKey.Key));
                hubKey = Managed.DecryptAsymmetric(Utils.DecodeFromBase64(preLoginResult.EncryptedHubKey), privateKey);
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e, false, false);
                return false;
            }

            if (hubKey == null)
            {
                UIManager.ShowMessage(MsgResources.UnknownError);
                return false;
            }

            SetHubKey(dataSource.ID, hubKey);
            SetHubKey(preLoginResult.AuthenticatedUser.VaultId, hubKey);

            return true;
        }

        public static void DeleteAttachment(Guid dataSourceID, Guid repositoryID, Guid connectionID, Guid attachmentID)
        {
            GetClient(dataSourceID).DeleteAttachment(repositoryID, connectionID, attachmentID);
        }

        /// <summary>
        /// Returns true whenever the delete call doesn't throw.
        /// </summary>
        public static bool DeleteConnection(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            GetClient(dataSourceId).DeleteEntry(repositoryId, connectionId);
            return true;
        }

        public static void DeleteEntryStates(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            GetClient(dataSourceId).DeleteAllEntryState(repositoryId, connectionId);
        }

        public static void DeleteHandbookPage(Guid dataSourceID, Guid repositoryID, Guid connectionID, Guid handbookPageID)
        {
            GetClient(dataSourceID).DeleteHandbookPage(repositoryID, connectionID, handbookPageID);
        }

        public static void DeleteHandbookPageHistory(Guid dataSourceID, Guid repositoryID, Guid connectionID, Guid handbookPageID, int version)
        {
            GetClient(dataSourceID).DeleteHandbookPageHistory(repositoryID, connectionID, handbookPageID, version);
        }

        public static void DeletePasswordTemplate(Guid dataSourceId, Guid templateId)
        {
            GetClient(dataSourceId).DeletePasswordTemplate(templateId);
        }

        /// <summary>
        /// Only ApiException becomes false; other exceptions propagate.
        /// </summary>
        public static bool DeleteTemplate(Guid dataSourceId, Guid templateId)
        {
            var client = GetClient(dataSourceId);

            try
            {
                client.DeleteEntryTemplate(templateId);
            }
            catch (ApiException)
            {
                return false;
            }

            return true;
        }

        public static void DeleteUserConnectionOverride(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            var client = GetClient(dataSourceID);
            var user = GetCurrentUserFromCache(dataSourceID);
            client.DeleteUserEntryOverride(user.Id, repositoryID, connectionID);

            userConnectionOverrideCache.Remove(dataSourceID);
        }

        /// <summary>
        /// Lists vaults that are both shared and active as repositories. Every repository gets the
        /// same IsAllowedOffline flag, taken from the current user's custom security.
        /// </summary>
        public static RepositoryEntity[] GetActiveSharedVaults(Guid dataSourceId)
        {
            var vaults = GetClient(dataSourceId).GetVaults();
            var user = GetCurrentUser(dataSourceId);
            return vaults
                .Where(v => v.Type == Hub.Clients.VaultType.Shared)
                .Where(v => v.State == Hub.Clients.VaultState.Active)
                .Select(vault => new RepositoryEntity
                {
                    ID = vault.Id,
                    Description = vault.Description,
                    Name = vault.Name,
                    Tag = vault,
                    IsAllowedOffline = user.UserSecurity.CustomSecurityEntity.AllowOfflineMode
                })
                .ToArray();
        }

        /// <summary>
        /// Builds state details only for entries whose state reports IsUsed; user names come from
        /// the cached users history.
        /// </summary>
        public static ConnectionStateInformation[] GetAllConnectionStates(Guid dataSourceId, Guid repositoryId)
        {
            var client = GetClient(dataSourceId);
            var userHistories = GetUserHistory(dataSourceId);
            var entryStates = client.GetEntryStates(repositoryId);

            var states = new List<ConnectionStateInformation>();

            foreach (var entryState in entryStates)
            {
                if (entryState.IsUsed())
                {
                    states.Add(ConvertEntryStateToConnectionStateInformationDetail(userHistories, entryState));
                }
            }

            return states.ToArray();
        }

        /// <summary>
        /// Attachment content uses two keys. The data-key response header holds the file's data key
        /// encrypted with the hub key, and the stream holds content encrypted with that data key.
        /// This reverses SaveAttachment.
        /// </summary>
        public static byte[] GetAttachmentContent(Guid dataSourceId, Guid repositoryId, Guid connectionId, Guid attachmentId)
        {
            var fileResponse = GetClient(dataSourceId).GetAttachmentFile(repositoryId, connectionId, attachmentId);

            byte[] dataKeyBytes = Managed.DecryptWithKey(fileResponse.Headers.ContainsKey("data-key") ? fileResponse.Headers["data-key"].First() : String.Empty, GetHubKey(dataSourceId));

            using (var memoryStream = new System.IO.MemoryStream())
            {
                // The whole stream is buffered in memory before decryption.
                fileResponse.Stream.CopyTo(memoryStream);
                return Managed.DecryptWithKey(memoryStream.ToArray(), dataKeyBytes);
            }
        }

        /// <summary>
        /// Each attachment's Data is decrypted with the hub key and deserialized into an
        /// AttachmentItem. ToList makes the decryption happen now rather than on later enumeration.
        /// </summary>
        public static IEnumerable<AttachmentItem> GetAttachments(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            return GetClient(dataSourceID)
                .GetAttachments(repositoryID, connectionID)
                .Select(attachment => Managed.DecryptWithKeyAsUtf8String(attachment.Data, GetHubKey(dataSourceID)))
                .Select(JsonManager.LoadObjectFromString<AttachmentItem>)
                .ToList();
        }

        public static AuthenticatedUser GetAuthenticatedUser(Guid dataSourceID)
        {
            return GetCurrentUserFromCache(dataSourceID);
        }

        /// <summary>
        /// Creates an empty transaction state record on first use for a data source, so callers can
        /// update parts of it without null checks.
        /// </summary>
        public static TransactionStates GetCachedTransactionStates(Guid dataSourceID)
        {
            if (!transactionStatesCache.Contains(dataSourceID))
            {
                transactionStatesCache.Set(dataSourceID, new TransactionStates
                {
                    System = new HubTransactionState(),
                    Vaults = new Dictionary<string, VaultTransactionState>()
                });
            }

            return transactionStatesCache.Get(dataSourceID);
        }

        /// <summary>
        /// Null unless the server reports the entry as checked out.
        /// </summary>
        public static ConnectionStateInformationDetail GetCheckOut(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            var client = GetClient(dataSourceId);
            var userHistories = GetUserHistory(dataSourceId);
            var entryState = client.GetEntryState(repositoryId, connectionId);

            if (!entryState.IsCheckedOut)
            {
                return null;
            }

            return ConvertEntryStateToConnectionStateInformationDetail(userHistories, entryState);
        }

        /// <summary>
        /// Decrypts every stored version of an entry into a history row. The current engine
        /// connections are used to resolve each version's folder path.
        /// </summary>
        public static ConnectionHistoryEntity[] GetConnectionHistories(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            var client = GetClient(dataSourceID);
            var currentConnections = GetCurrentConnections(dataSourceID, repositoryID).ToArray();
            var users = client.GetUsersHistory();

            return client.GetEntryHistory(repositoryID, connectionID)
                .Select(previousEntry =>
                {
                    var connection = ConvertEntryToConnection(dataSourceID, repositoryID, previousEntry, currentConnections);
                    var entity = ConvertConnectionToConnectionHistoryEntity(previousEntry, connection, users);
                    return entity;
                })
                .ToArray();
        }

        public static ConnectionHistoryEntity GetConnectionHistory(Guid dataSourceID, Guid repositoryID, Guid connectionID, int version)
        {
            var client = GetClient(dataSourceID);
            var currentConnections = GetCurrentConnections(dataSourceID, repositoryID).ToArray();
            var users = client.GetUsersHistory();

            var entry = client.GetEntryHistoryVersion(repositoryID, connectionID, version);
            var connection = ConvertEntryToConnection(dataSourceID, repositoryID, entry, currentConnections);
            return ConvertConnectionToConnectionHistoryEntity(entry, connection, users);
        }
        

        /// <summary>
        /// Log messages are localized and formatted inside ConvertLogToConnectionLogEntity.
        /// </summary>
        public static ConnectionLogEntity[] GetConnectionLogs(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            var client = GetClient(dataSourceID);
            var users = client.GetUsersHistory();

            return client.GetEntryLogs(repositoryID, connectionID)
                .Select(log => ConvertLogToConnectionLogEntity(log, repositoryID, connectionID, users))
                .ToArray();
        }

        /// <summary>
        /// Produces one row per stored version, with the password extracted from that version's
        /// decrypted connection. ItemID is the version number, so a row maps back to its version.
        /// </summary>
        public static PasswordHistory[] GetConnectionPasswordHistory(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            var client = GetClient(dataSourceID);
            var currentConnections = GetCurrentConnections(dataSourceID, repositoryID).ToArray();
            var users = client.GetUsersHistory();

            return client.GetEntryHistory(repositoryID, connectionID)
                .Select(history =>
                {
                    var passwordHistory = ConvertEntryToConnection(dataSourceID, repositoryID, history, currentConnections);

                    return new PasswordHistory
                    {
                        IsRevealed = false,
                        ItemID = history.Metadata.Version.ToString(),
                        LoggedModifiedBy = users.First(u => u.Id.Equals(history.Audit.ModifiedBy)).Name,
                        ModifiedDateTime = history.Audit.ModifiedDate.ToLocalTime(),
                        Password = ConnectionManager.ExtractPassword(passwordHistory, true)
                    };
                })
                .ToArray();
        }

        /// <summary>
        /// Main load path. It fetches and decrypts all entries of a vault, rebuilds folder paths,
        /// applies permissions and audit, and adds shortcut and template connections. It also makes
        /// sure a root exists and migrates V1 data. The version arguments are passed to the server
        /// with the entries request.
        /// </summary>
        public static Connection[] GetConnections(Guid dataSourceID, Guid repositoryID, Guid dataSourceVerison, long repositoryVersion)
        {
            using (DebugStopwatchManager.Create("HB -> GetConnections"))
            {

                // The following API calls are cached because Hub expose them as lite endpoints.
                // If they are reported as invalid (one of the repository version changed), the cache is invalidated.
                // Other cached API endpoints calls are on actions which invalidate manually the cache.

                var client = GetClient(dataSourceID);
                // The user and vault come from caches. The vault's aggregated permissions are the
                // fallback for entries that have none of their own.
                var user = GetAuthenticatedUser(dataSourceID);
                var vault = GetVault(dataSourceID, repositoryID);
                var vaultPermission = vault.AggregatedUserPermissions;
                var users = GetUserHistory(dataSourceID);
                // Transaction states are fetched fresh here, which also refreshes the snapshot
                // used by HasSystemChanged and HasVaultChanged.
                var transactionStates = GetTransactionStates(dataSourceID);

                // Cache transaction states to reuse for further checks.
                SetVaultTransactionState(dataSourceID, repositoryID, transactionStates);

                // Users allowed offline read from the offline endpoint; see GetVaultEntries.
                var entries = GetVaultEntries(client, user, repositoryID, dataSourceVerison, repositoryVersion);

                var templates = client.GetEntryTemplates();
                var hasPrivateConnections = false;
                // Migration is needed when the vault, or any entry checked below, is below V2.
                var needAMigration = vault.Version < VaultVersion.V2;
                

                // Shortcuts are gathered by target ID and turned into connections only after all
                // other entries are converted, because their folder path comes from folders that
                // are already converted.
                var childrenByParent = new Dictionary<Guid, HashSet<Entry>>();
                var connectionsById = new Dictionary<Guid, Connection>();
                var entriesById = new Dictionary<Guid, Entry>();

                foreach (var entry in entries)
                {
                    // Every entry, shortcuts included, is indexed by ID so a shortcut's target can
                    // later be paired with its raw entry for audit data.
                    entriesById.Add(entry.Id, entry);

                    // Shortcuts do not have sensitives.
                    if (entry.Metadata.Type == EntryType.Shortcut)
                    {
                        // A shortcut without a target ID is dropped.
                        if (entry.Metadata.TargetEntryId != null)
                        {
                            if (!childrenByParent.ContainsKey(entry.Metadata.TargetEntryId.Value))
                            {
                                childrenByParent.Add(entry.Metadata.TargetEntryId.Value, new HashSet<Entry>());
                            }
                            childrenByParent[entry.Metadata.TargetEntryId.Value].Add(entry);
                        }

                        continue;
                    }

                    // The entry-list overload walks parent IDs through the raw entries, so folder
                    // paths don't depend on conversion order.
                    var connection = ConvertEntryToConnection(dataSourceID, repositoryID, entry, entries);

                    // A template found among the vault entries is logged and left out. Templates
                    // are added from the template endpoint further below.
                    if (connection.SharedTemplate)
                    {
                        LogManager.LogError($"Ignored template `{connection.TemplateName}|{connection.Name}` in connections.");
                        continue;
                    }

                    needAMigration |= entry.Metadata.VaultVersion < VaultVersion.V2;

                    // VirtualConnectionUI is the vault root. Finding it means no root has to be
                    // created, and it takes the vault permissions.
                    if (connection.ConnectionType == ConnectionType.VirtualConnectionUI)
                    {
                        hasPrivateConnections = true;
                        ApplyPermissionsToConnection(connection, user, vaultPermission);
                    }
                    else if (entry.AggregatedUserPermissions == null)
                    {
                        ApplyPermissionsToConnection(connection, user, vaultPermission);
                    }
                    else
                    {
                        ApplyPermissionsToConnection(connection, user, entry.AggregatedUserPermissions);
                    }

                    ApplyAuditToConnection(entry, connection, users);
                    connection.PrepareSensitives();
                    connection.PreparePasswords();

                    connectionsById.Add(connection.ID, connection);
                }

                // Shortcuts are ignored when their target wasn't converted, for example because it
                // is missing, is itself a shortcut, or is a skipped template.
                foreach (var targetEntryId in childrenByParent.Keys)
                {
                    if (connectionsById.ContainsKey(targetEntryId))
                    {
                        var connection = connectionsById[targetEntryId];
                        var entry = entriesById[targetEntryId];

                        foreach (var shortcut in childrenByParent[targetEntryId])
                        {
                            // The shortcut's path is its parent folder's Group. A shortcut in the
                            // same folder as its target adds nothing and is skipped.
                            var shortcutGroup = BuildConnectionGroup(connectionsById, shortcut, string.Empty);
                            if (shortcutGroup.Equals(connection.Group))
                            {
                                continue;
                            }

                            // The shortcut shows the target's name and stays read-only; SourceID
                            // points at the target entry.
                            var shortcutConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Shortcut, false);
                            shortcutConnection.ID = shortcut.Id;
                            shortcutConnection.Name = connection.Name;
                            shortcutConnection.Group = shortcutGroup;
                            shortcutConnection.IsReadOnly = true;

                            shortcutConnection.Shortcut.SourceID = shortcut.Metadata.TargetEntryId.ToString();

                            // Audit data is copied from the target entry, not from the shortcut
                            // entry.
                            ApplyAuditToConnection(entry, shortcutConnection, users);
                            // Shortcuts can be viewed. They can be deleted only where the
                            // shortcut's own permissions, or else the vault's, allow it. Every
                            // other right is off.
                            ApplyPermissionsToConnection(shortcutConnection, user, new EntryPermission
                            {
                                ViewEntries = true,
                                AddEntries = false,
                                EditEntries = false,
                                DeleteEntries = (shortcut.AggregatedUserPermissions ?? vaultPermission).DeleteEntries,
                                ExecuteEntries = false,
                                ViewPassword = false,
                                ViewPasswordHistory = false,
                                ViewEntryLogs = false,
                                ViewEntryHistory = false,
                                ManageAttachments = false,
                                ManageDocumentation = false
                            });

                            connectionsById.Add(shortcutConnection.ID, shortcutConnection);
                        }
                    }
                }

                // Shared templates come from their own endpoint and are decrypted with keys held
                // in their own metadata, with no server key lookups.
                foreach (var template in templates)
                {
                    var connection = ConvertEntryToConnection(dataSourceID, repositoryID, template, entries);
                    connection.SharedTemplate = true;
                    connection.TemplateName = template.Metadata.Name;
                    ApplyAuditToConnection(template, connection, users);
                    ResolveEntryTemplateSensitivesAndPasswords(template, connection);
                    connectionsById.Add(template.Id, connection);
                }

                // When no root was found, one is built in memory with its data version set to the
                // number of migration actions. It is saved to the vault only when the user may add
                // entries.
                if (!hasPrivateConnections)
                {
                    var rootConnection = Connection.CreateRoot();
                    rootConnection.Root.DataVersion = MigrationConnectionManager.Actions.Length;
                    ApplyPermissionsToConnection(rootConnection, user, vaultPermission);
                    connectionsById.Add(rootConnection.ID, rootConnection);

                    if (vaultPermission.AddEntries)
                    {
                        SaveConnection(dataSourceID, repositoryID, rootConnection);
                    }
                }

                // Connections carry their permissions by this point, which MigrateEntries relies
                // on to skip connections the user can't edit.
                if (needAMigration)
                {
                    MigrateEntries(dataSourceID, repositoryID, connectionsById, entriesById);
                }

                return connectionsById.Values.ToArray();
            }
        }

        /// <summary>
        /// Converts the cached authenticated user and attaches one serial per product license key.
        /// </summary>
        public static UserEntity GetCurrentUser(Guid dataSourceID)
        {
            var authenticatedUser = GetCurrentUserFromCache(dataSourceID);
            var userEntity = ConvertUserToUserEntity(authenticatedUser);
            userEntity.UserSecurity.SetSerials(authenticatedUser.ProductLicenses.Select(productLicense => new UserSerial(productLicense.Key)).ToArray());
            return userEntity;
        }

        /// <summary>
        /// Returns the first active shared vault, or null when there is none.
        /// </summary>
        public static RepositoryEntity GetDefaultRepository(Guid dataSourceID)
        {
            var repositories = GetActiveSharedVaults(dataSourceID);

            if (repositories == null || repositories.Length == 0)
            {
                return null;
            }

            return repositories[0];
        }

        /// <summary>
        /// Deleted entries become history rows of type d; see
        /// ConvertDeletedEntryToConnectionHistoryEntry.
        /// </summary>
        public static ConnectionHistoryEntity[] GetDeletedEntries(Guid dataSourceID, Guid repositoryID)
        {
            var client = GetClient(dataSourceID);
            var users = client.GetUsersHistory();

            return client.GetDeletedEntries(repositoryID)
                .Select(de => ConvertDeletedEntryToConnectionHistoryEntry(de, repositoryID, users))
                .ToArray();
        }

        /// <summary>
        /// Cached until LogOff for the data source.
        /// </summary>
        public static ICollection<Group> GetGroups(Guid dataSourceID)
        {
            if (!groupsCache.Contains(dataSourceID))
            {
                var groups = GetClient(dataSourceID).GetGroups();
                groupsCache.Set(dataSourceID, groups);
            }

            return groupsCache.Get(dataSourceID);
        }

        /// <summary>
        /// Handbook page data is JSON encrypted with the hub key, the reverse of
        /// UpdateHandbookPage.
        /// </summary>
        public static Business.Connections.ConnectionHandbookPage GetHandbookPage(Guid dataSourceID, Guid repositoryID, Guid connectionID, Guid handbookPageID)
        {
            return JsonManager.LoadObjectFromString<Business.Connections.ConnectionHandbookPage>(Managed.DecryptWithKeyAsUtf8String(
                GetClient(dataSourceID).GetHandbookPage(repositoryID, connectionID, handbookPageID).Data, GetHubKey(dataSourceID)));
        }

        /// <summary>
        /// Builds history rows, marking version 1 as an insert (i) and later versions as updates
        /// (u). Each row's Data ends up as the page body only.
        /// </summary>
        public static ConnectionHandbookPageHistory[] GetHandbookPageHistories(Guid dataSourceID, Guid repositoryID, Guid connectionID, Guid handbookPageID)
        {
            var client = GetClient(dataSourceID);
            var users = client.GetUsersHistory();

            return client.GetHandbookPageHistories(repositoryID, connectionID, handbookPageID)
                .Select(history =>
                {
                    var historyEntry = new ConnectionHandbookPageHistory
                    {
                        ConnectionID = connectionID.ToString(),
                        ConnectionHandbookPageID = handbookPageID.ToString(),
                        Version = history.Version,
                        Name = history.Name
                    };

                    historyEntry.HistoryType = history.Version == 1 ? "i" : "u";
                    historyEntry.IsRevertable = true;
                    historyEntry.ModifiedDate = history.Audit.ModifiedDate.ToLocalTime();
                    historyEntry.ModifiedUsername = historyEntry.ModifiedLoggedUsername = users
                        .First(u => u.Id.Equals(history.Audit.ModifiedBy)).Email;

                    historyEntry.Data = Managed.DecryptWithKeyAsUtf8String(history.Data, GetHubKey(dataSourceID));
                    // Data first holds the decrypted page JSON, then is replaced by the Data field
                    // of the deserialized page.
                    historyEntry.Data = JsonManager.LoadObjectFromString<Business.Connections.ConnectionHandbookPage>(historyEntry.Data).Data;

                    return historyEntry;
                })
                .ToArray();
        }

        /// <summary>
        /// Decryption and deserialization run only when the caller enumerates the result.
        /// </summary>
        public static IEnumerable<Business.Connections.ConnectionHandbookPage> GetHandbookPages(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            return GetClient(dataSourceID)
                .GetHandbookPages(repositoryID, connectionID)
                .Select(handbookPage => Managed.DecryptWithKeyAsUtf8String(handbookPage.Data, GetHubKey(dataSourceID)))
                .Select(JsonManager.LoadObjectFromString<Business.Connections.ConnectionHandbookPage>);
        }

        /// <summary>
        /// Null unless the server reports the entry as locked for edit.
        /// </summary>
        public static ConnectionStateInformationDetail GetLockEdit(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            var client = GetClient(dataSourceId);
            var userHistories = GetUserHistory(dataSourceId);
            var entryState = client.GetEntryState(repositoryId, connectionId);

            if (!entryState.IsLockedForEdit)
            {
                return null;
            }

            return ConvertEntryStateToConnectionStateInformationDetail(userHistories, entryState);
        }

        /// <summary>
        /// Requests the account encryption context from the Lucid authority for the data source's
        /// environment. It passes the local device key ID, or null when there is no device key.
        /// </summary>
        public static EncryptionContext GetLucidEncryptionContext(HubConnectionDataSource dataSource, HttpClient httpClient)
        {
            var lucidClient = new LucidClient(CloudManager.GetLoginParameters(dataSource.IsProd).Authority, httpClient);
            return lucidClient.ApiV1AccountEncryptionContext(LucidManager.GetDeviceKey()?.Id);
        }

        /// <summary>
        /// Opened entries for one entry. Creator emails are looked up in a map of the users history
        /// built per call.
        /// </summary>
        public static ConnectionLogEntity[] GetOpenedConnections(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            var client = GetClient(dataSourceID);
            var usersById = client.GetUsersHistory().ToDictionary(u => u.Id);

            return client.GetEntryOpenEntries(repositoryID, connectionID)
                .Select(oe => ConvertOpenedEntryToConnectionLogEntity(dataSourceID, oe, usersById))
                .ToArray();
        }

        /// <summary>
        /// Opened entries for a whole vault, decoded the same way as the per-entry overload.
        /// </summary>
        public static ConnectionLogEntity[] GetOpenedConnections(Guid dataSourceID, Guid repositoryID)
        {
            var client = GetClient(dataSourceID);
            var usersById = client.GetUsersHistory().ToDictionary(u => u.Id);

            return client.GetVaultOpenEntries(repositoryID)
                .Select(oe => ConvertOpenedEntryToConnectionLogEntity(dataSourceID, oe, usersById))
                .ToArray();
        }

        /// <summary>
        /// Opened entries across the whole Hub, decoded the same way as the other overloads.
        /// </summary>
        public static ConnectionLogEntity[] GetOpenedConnections(Guid dataSourceID)
        {
            var client = GetClient(dataSourceID);
            var usersById = client.GetUsersHistory().ToDictionary(u => u.Id);

            return client.GetHubOpenEntries()
                .Select(oe => ConvertOpenedEntryToConnectionLogEntity(dataSourceID, oe, usersById))
                .ToArray();
        }

        /// <summary>
        /// Walks every stored version and keeps only those whose password list contains an item
        /// with the given ID. Versions lacking it produce no row.
        /// </summary>
        public static PasswordHistory[] GetPasswordListPasswordHistory(Guid dataSourceID, Guid repositoryID, Guid connectionID, string passwordListItemId)
        {
            var client = GetClient(dataSourceID);
            var currentConnections = GetCurrentConnections(dataSourceID, repositoryID).ToArray();
            var users = client.GetUsersHistory();

            var history = new List<PasswordHistory>();

            foreach (var entry in client.GetEntryHistory(repositoryID, connectionID))
            {
                var connection = ConvertEntryToConnection(dataSourceID, repositoryID, entry, currentConnections)
                    .Credentials.PasswordList.FirstOrDefault(item => item.Id == passwordListItemId);

                if (connection != null)
                {
                    history.Add(new PasswordHistory
                    {
                        IsRevealed = false,
                        ItemID = entry.Metadata.Version.ToString(),
                        LoggedModifiedBy = users.First(u => u.Id.Equals(entry.Audit.ModifiedBy)).Name,
                        ModifiedDateTime = entry.Audit.ModifiedDate.ToLocalTime(),
                        Password = connection.Password
                    });
                }
            }

            return history.ToArray();
        }

        /// <summary>
        /// Maps server password templates to generator configurations; missing minimum counts
        /// become 0.
        /// </summary>
        public static IEnumerable<PasswordConfiguration> GetPasswordTemplates(Guid dataSourceID)
        {
            return GetClient(dataSourceID).GetPasswordTemplates()
                .Select(template => new PasswordConfiguration
                {
                    ID = template.Id.ToString(),
                    Name = template.Name,
                    Length = template.MinPasswordLength,
                    IncludeLowerCase = template.LowercaseCharUsage,
                    LowerCaseMin = template.MinLowercaseLetterCount.GetValueOrDefault(),
                    IncludeUpperCase = template.UppercaseCharUsage,
                    UpperCaseMin = template.MinUppercaseLetterCount.GetValueOrDefault(),
                    IncludeDigits = template.DigitCharUsage,
                    DigitsMin = template.MinDigitCharCount.GetValueOrDefault(),
                    CustomCharacters = template.CustomChars,
                    CustomCharactersMin = template.MinCustomCharCount.GetValueOrDefault(),
                    ExcludeCharacters = template.ExcludedChars,
                    Symbols = template.MinSymbolCharCount.GetValueOrDefault(),
                    Mode = PasswordGeneratorMode.Password
                });
        }

        /// <summary>
        /// Recent entries are sorted newest first and cut to the MRU limit, and only then filtered
        /// for empty data.
        /// </summary>
        public static List<MRUConnection> GetRecentlyUsed(Guid dataSourceID, Guid userID)
        {
            var recents = GetClient(dataSourceID).GetUserRecentEntries(userID).ToList();

            recents.Sort((a, b) =>
                DateTime.Compare(b.Date.ToLocalTime(), a.Date.ToLocalTime()));

            // Take runs before Where, so fewer than MRUMaxItem items can come back. For example,
            // with a limit of 10 and 2 empty entries among the newest 10, 8 are returned.
            return recents
                .Take(OptionManager.Options.MRUMaxItem)
                .Where(recentEntry => !string.IsNullOrEmpty(recentEntry.Entry.Data))
                .Select(recentEntry => ConvertRecentEntryToMRUConnection(dataSourceID, recentEntry))
                .ToList();
        }

        /// <summary>
        /// IDs, as strings, of entries whose state is Running.
        /// </summary>
        public static string[] GetRunningConnections(Guid dataSourceId, Guid repositoryId)
        {
            return GetAllConnectionStates(dataSourceId, repositoryId)
                .Where(i => i.State == ConnectionStateType.Running)
                .Select(i => i.ConnectionID.ToString())
                .ToArray();
        }

        public static ServerConfiguration GetServerConfiguration(Guid dataSourceId)
        {
            return GetClient(dataSourceId).GetServerConfiguration();
        }

        /// <summary>
        /// Loads system settings. From the same round trip, it caches the system part of the
        /// transaction states for the data source and for its private vault data source.
        /// </summary>
        public static SystemSettings GetSystemSettings(HubConnectionDataSource dataSource)
        {
            var client = GetClient(dataSource.ID);

            var system = client.GetSystemSettings();
            var states = client.GetTransactionStates();

            // Cache transaction states to reuse for further checks.
            SetSystemTransactionState(dataSource.ID, states);

            if (dataSource.PrivateVaultDataSource != null)
            {
                SetSystemTransactionState(dataSource.PrivateVaultDataSource.ID, states);
            }

            return system;
        }

        /// <summary>
        /// Returns the cached override list when there is one. Otherwise it fetches and decrypts
        /// the current user's overrides and caches them.
        /// </summary>
        public static List<BaseConnectionOverride> GetUserConnectionOverrides(Guid dataSourceID)
        {
            var overrides = GetConnectionOverrides(dataSourceID);

            if (overrides != null)
            {
                return overrides;
            }

            var client = GetClient(dataSourceID);
            var user = GetCurrentUserFromCache(dataSourceID);

            overrides = client.GetUserEntryOverrides(user.Id)
                .Select(eo => ConvertEntryOverrideToConnectionOverride(dataSourceID, eo))
                .ToList();

            SetUserConnectionOverride(dataSourceID, overrides);
            return overrides;
        }

        /// <summary>
        /// Converts every user with ConvertUserToUserEntity; the sequence is lazy.
        /// </summary>
        public static IEnumerable<UserEntity> GetUsers(Guid dataSourceID)
        {
            return GetClient(dataSourceID)
                .GetUsers()
                .Select(ConvertUserToUserEntity);
        }

        /// <summary>
        /// Cached per data source and vault until LogOff, or until MigrateEntries removes it.
        /// </summary>
        public static Vault GetVault(Guid dataSourceId, Guid currentRepositoryID)
        {
            if (!vaultsCache.Contains(dataSourceId, currentRepositoryID))
            {
                var vault = GetClient(dataSourceId).GetVault(currentRepositoryID);
                vaultsCache.Set(dataSourceId, currentRepositoryID, vault);
            }

            return vaultsCache.Get(dataSourceId, currentRepositoryID);
        }

        /// <summary>
        /// Vault-wide logs have no connection ID, so ConvertLogToConnectionLogEntity gives each row
        /// a new random one.
        /// </summary>
        public static ConnectionLogEntity[] GetVaultLogs(Guid dataSourceID, Guid repositoryID)
        {
            var client = GetClient(dataSourceID);
            var users = client.GetUsersHistory();

            return client.GetVaultLogs(repositoryID)
                .Select(log => ConvertLogToConnectionLogEntity(log, repositoryID, users))
                .ToArray();
        }

        /// <summary>
        /// True once a connect method has registered a client for this ID and LogOff hasn't removed
        /// it.
        /// </summary>
        public static bool HasClient(Guid dataSourceID)
        {
            return hubClients.Contains(dataSourceID);
        }

        public static bool HasHubKey(Guid dataSourceID)
        {
            return GetHubKey(dataSourceID) != null;
        }

        /// <summary>
        /// Compares the server's system transaction ID with the ID the caller knows. A snapshot
        /// fetched less than a second ago is reused instead of making a request.
        /// </summary>
        public static bool HasSystemChanged(Guid dataSourceID, Guid dataSourceVersionId)
        {
            // For example, a snapshot fetched 600 ms ago is reused. One fetched 1500 ms ago
            // triggers GetTransactionStates, which also refreshes the snapshot.
            var usecache = (DateTime.Now - timestampTransactionStates.UpdatedOn).TotalMilliseconds <= TRANSACTION_STATES_MIN_OFFSET_MS;
            var states = usecache ? timestampTransactionStates : GetTransactionStates(dataSourceID);
            return !states.System.Id.Equals(dataSourceVersionId);
        }

        /// <summary>
        /// Reports a change when the server tick for the vault exceeds the caller's version; a
        /// vault missing from the states gives tick 0. For example, tick 42 against version 40 is
        /// true, and against 42 it is false.
        /// </summary>
        public static bool HasVaultChanged(Guid dataSourceID, Guid repositoryID, long repositoryVersion)
        {
            var usecache = (DateTime.Now - timestampTransactionStates.UpdatedOn).TotalMilliseconds <= TRANSACTION_STATES_MIN_OFFSET_MS;
            var states = usecache ? timestampTransactionStates : GetTransactionStates(dataSourceID);
            var vaultKey = repositoryID.ToString();
            var tick = states.Vaults.ContainsKey(vaultKey) ? states.Vaults[vaultKey].Tick : 0;
            return tick > repositoryVersion;
        }

        /// <summary>
        /// A data source with no recorded version compares as 0.0, so any higher required version
        /// gives false.
        /// </summary>
        public static bool IsSupportedByServerSince(Guid dataSourceID, Version sinceVersion)
        {
            return GetVersion(dataSourceID) >= sinceVersion;
        }

        public static void LockEdit(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            GetClient(dataSourceId).PutEntryStateLock(repositoryId, connectionId, null);
        }

        /// <summary>
        /// Drops every per-ID cache entry for the data source, including the client. Later server
        /// calls for this ID throw until it reconnects.
        /// </summary>
        public static void LogOff(Guid dataSourceId)
        {
            hubKeys.Remove(dataSourceId);

            passwordKeys.Clear(dataSourceId);
            sensitiveKeys.Clear(dataSourceId);

            vaultsCache.Clear(dataSourceId);

            userConnectionOverrideCache.Remove(dataSourceId);
            userHistoryCache.Remove(dataSourceId);
            groupsCache.Remove(dataSourceId);

            usersCache.Remove(dataSourceId);

            transactionStatesCache.Remove(dataSourceId);

            hubClients.Remove(dataSourceId);
            hubVersions.Remove(dataSourceId);
        }

        public static void MarkAsClosed(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            GetClient(dataSourceId).PutEntryStateClose(repositoryId, connectionId);
        }

        public static void MarkAsRunnning(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            GetClient(dataSourceId).PutEntryStateOpen(repositoryId, connectionId);
        }

        /// <summary>
        /// Records an opened entry on the server. The log ID becomes the opened entry ID that
        /// CloseConnection later deletes.
        /// </summary>
        public static void OpenConnection(Guid dataSourceID, LogConnectionOpenedInfo info)
        {
            if (!info.ResultID.HasValue)
            {
                UIManager.ShowErrorMessage(MsgResources.NoConnectionIDSpecified);
                return;
            }

            var entry = ConvertConnectionLogEntityToOpenedEntry(dataSourceID, info.ToConnectionLogEntity());
            GetClient(dataSourceID).PutOpenEntry(entry.Id, entry);
        }

        public static void ReleaseLockEdit(Guid dataSourceId, Guid repositoryId, Guid connectionId)
        {
            GetClient(dataSourceId).PutEntryStateUnlock(repositoryId, connectionId);
        }

        /// <summary>
        /// Templates keep their keys as base64 in their metadata, so their values are decrypted
        /// directly with those keys.
        /// </summary>
        public static void ResolveEntryTemplateSensitivesAndPasswords(Entry entry, Connection connection)
        {
            var sensitiveKeyBytes = Convert.FromBase64String(entry.Metadata.SensitiveKey);
            connection.DecryptSensitives(sensitiveKeyBytes);

            var passwordKeyBytes = Convert.FromBase64String(entry.Metadata.PasswordKey);
            connection.DecryptPasswords(passwordKeyBytes);
        }

        /// <summary>
        /// Decrypts a standalone password value using the key of the connection named inside the
        /// value itself.
        /// </summary>
        public static string ResolvePassword(Guid dataSourceID, string password)
        {
            var property = Connection.LoadSensitivePropertyFromValue(password);

            if (!property.IsEncrypted())
            {
                return password;
            }

            var repositoryId = Guid.Parse(property.SourceRepositoryId);
            var connectionId = Guid.Parse(property.SourceConnectionId);

            var keyBytes = Convert.FromBase64String(GetConnectionPasswordInformation(dataSourceID, repositoryId, connectionId).PasswordKey ?? string.Empty);
            // When decryption returns null, the still-encrypted data is returned unchanged.
            return Managed.DecryptWithKeyAsUtf8String(property.Data, keyBytes) ?? property.Data;
        }

        /// <summary>
        /// Decrypts values borrowed from other connections first, each with its source's key. Then
        /// it decrypts the connection's own passwords if any are still encrypted.
        /// </summary>
        public static void ResolvePasswords(Guid dataSourceID, Connection connection)
        {
            DecryptForeignPasswords(dataSourceID, connection);

            if (!connection.IsAnyPasswordEncrypted())
            {
                return;
            }

            var repositoryId = Guid.Parse(connection.RepositoryID);

            var keyBytes = Convert.FromBase64String(GetConnectionPasswordInformation(dataSourceID, repositoryId, connection.ID).PasswordKey ?? string.Empty);

            connection.DecryptPasswords(keyBytes);
        }

        /// <summary>
        /// Attachment passwords use a key stored per attachment on the server, fetched here on each
        /// call without caching.
        /// </summary>
        public static void ResolvePasswords(Guid dataSourceID, Connection connection, AttachmentItem attachmentItem)
        {
            var property = Connection.LoadSensitivePropertyFromValue(attachmentItem.Password);

            // An empty stored value clears the password.
            if (string.IsNullOrEmpty(property.Data))
            {
                attachmentItem.Password = string.Empty;
                return;
            }

            if (!property.IsEncrypted())
            {
                return;
            }

            var repositoryId = Guid.Parse(connection.RepositoryID);
            var connectionId = attachmentItem.ConnectionID;

            var passwordInformation = GetClient(dataSourceID).GetAttachmentPasswordKey(repositoryId, connectionId, attachmentItem.ID);

            // A missing key throws HubAttachmentDecryptionException.
            EnsureValidForDecryption(passwordInformation, attachmentItem);

            var keyBytes = Convert.FromBase64String(passwordInformation.PasswordKey);

            attachmentItem.Password = Managed.DecryptWithKeyAsUtf8String(property.Data, keyBytes);
        }

        /// <summary>
        /// Same as ResolvePassword, but uses the source connection's sensitive key.
        /// </summary>
        public static string ResolveSensitive(Guid dataSourceId, string sensitive)
        {
            var property = Connection.LoadSensitivePropertyFromValue(sensitive);

            if (!property.IsEncrypted())
            {
                return sensitive;
            }

            var repositoryId = Guid.Parse(property.SourceRepositoryId);
            var connectionId = Guid.Parse(property.SourceConnectionId);

            var keyBytes = Convert.FromBase64String(GetConnectionSensitiveInformation(dataSourceId, repositoryId, connectionId).SensitiveKey ?? string.Empty);
            return Managed.DecryptWithKeyAsUtf8String(property.Data, keyBytes) ?? property.Data;
        }

        /// <summary>
        /// Sends a value to ResolvePassword or ResolveSensitive depending on its declared type.
        /// </summary>
        public static string ResolveSensitiveOrPassword(Guid dataSourceID, string value)
        {
            var sensitiveProperty = Connection.LoadSensitivePropertyFromValue(value);

            if (sensitiveProperty.Type == SensitivePropertyType.Password)
            {
                return ResolvePassword(dataSourceID, value);
            }
            else
            {
                return ResolveSensitive(dataSourceID, value);
            }
        }

        /// <summary>
        /// Decrypts a value from a historical version using the keys the server returns for that
        /// version; a missing key throws HubConnectionDecryptionException. Plain values are
        /// returned as they are.
        /// </summary>
        public static string ResolveSensitiveOrPassword(Guid dataSourceID, Connection connection, string value, int version)
        {
            var sensitiveProperty = Connection.LoadSensitivePropertyFromValue(value);

            if (!sensitiveProperty.IsEncrypted())
            {
                return sensitiveProperty.Data;
            }

            var repositoryId = Guid.Parse(connection.RepositoryID);
            var connectionId = connection.ID;

            var client = GetClient(dataSourceID);
            byte[] keyBytes;

            if (sensitiveProperty.Type == SensitivePropertyType.Sensitive)
            {
                var sensitive = client.GetEntryHistorySensitiveKey(repositoryId, connectionId, version);
                EnsureValidForDecryption(sensitive, connection);
                keyBytes = Convert.FromBase64String(sensitive.SensitiveKey);
            }
            else
            {
                var password = client.GetEntryHistoryPasswordKey(repositoryId, connectionId, version);
                EnsureValidForDecryption(password, connection);
                keyBytes = Convert.FromBase64String(password.PasswordKey);
            }

            return Managed.DecryptWithKeyAsUtf8String(sensitiveProperty.Data, keyBytes);
        }

        /// <summary>
        /// Same as the versioned overload, but with the current keys from the caches or the server.
        /// </summary>
        public static string ResolveSensitiveOrPassword(Guid dataSourceID, Connection connection, string value)
        {
            var sensitiveProperty = Connection.LoadSensitivePropertyFromValue(value);

            if (!sensitiveProperty.IsEncrypted())
            {
                return sensitiveProperty.Data;
            }

            var repositoryId = Guid.Parse(connection.RepositoryID);
            var connectionId = connection.ID;

            byte[] keyBytes;

            if (sensitiveProperty.Type == SensitivePropertyType.Sensitive)
            {
                keyBytes = Convert.FromBase64String(GetConnectionSensitiveInformation(dataSourceID, repositoryId, connectionId).SensitiveKey ?? string.Empty);
            }
            else
            {
                keyBytes = Convert.FromBase64String(GetConnectionPasswordInformation(dataSourceID, repositoryId, connectionId).PasswordKey ?? string.Empty);
            }

            return Managed.DecryptWithKeyAsUtf8String(sensitiveProperty.Data, keyBytes);
        }

        /// <summary>
        /// Sensitive-value counterpart of ResolvePasswords: foreign values first, then the
        /// connection's own key.
        /// </summary>
        public static void ResolveSensitives(Guid dataSourceID, Connection connection)
        {
            DecryptForeignSensitives(dataSourceID, connection);

            if (!connection.IsAnySensitiveEncrypted())
            {
                return;
            }

            var repositoryId = Guid.Parse(connection.RepositoryID);
            var sensitiveInfo = GetConnectionSensitiveInformation(dataSourceID, repositoryId, connection.ID);

            var keyBytes = Convert.FromBase64String(sensitiveInfo.SensitiveKey ?? string.Empty);
            connection.DecryptSensitives(keyBytes);
        }

        /// <summary>
        /// Any status below 400 counts as success.
        /// </summary>
        public static bool RestoreDeletedEntry(Guid dataSourceID, Guid repositoryID, Guid connectionID)
        {
            return GetClient(dataSourceID).RestoreDeletedEntry(repositoryID, connectionID).StatusCode < 400;
        }

        public static void RestoreEntry(Guid dataSourceID, Guid repositoryID, Guid connectionID, int version)
        {
            GetClient(dataSourceID).RestoreEntry(repositoryID, connectionID, version);
        }

        /// <summary>
        /// Builds attachment metadata and encrypts the file content under a fresh per-file key. It
        /// protects the attachment password with its own key, then encrypts the whole item JSON
        /// with the hub key before upload.
        /// </summary>
        public static void SaveAttachment(Guid dataSourceID, Guid repositoryID, Guid connectionID, Guid attachmentID, AttachmentItem attachmentItem,
            string fileName, byte[] data)
        {
            var attachMeta = new Hub.Clients.Attachment
            {
                Metadata = new AttachmentMetadata(),
                Id = attachmentItem.ID
            };

            attachMeta.Metadata.Name = attachmentItem.Title;
            attachMeta.Metadata.FileSize = attachmentItem.Size;
            attachMeta.Metadata.Filename = attachmentItem.Filename;

            byte[] encryptedData = Array.Empty<byte>();

            // Without new file bytes, the size and file name stay as the item already had them,
            // and an empty payload is sent.
            if (data != null && data.Length > 0)
            {
                attachmentItem.Size = data.Length;
                attachmentItem.Filename = System.IO.Path.GetFileName(fileName);
                attachMeta.Metadata.FileSize = attachmentItem.Size;
                attachMeta.Metadata.Filename = attachmentItem.Filename;
                attachMeta.Metadata.MimeType = FileManager.GetMIMEType(attachmentItem.Filename);

                // A 32-byte data key is made per file. Only its hub-key-encrypted form is stored,
                // in the metadata, and GetAttachmentContent reads it back from the data-key
                // header.
                byte[] dataKeyBytes = Managed.GenerateKey(32);
                byte[] dataKeyEncryptedBytes = Managed.EncryptWithKey(dataKeyBytes, GetHubKey(dataSourceID));
                attachMeta.Metadata.DataKey = Convert.ToBase64String(dataKeyEncryptedBytes);

                encryptedData = Managed.EncryptWithKey(data, dataKeyBytes);
                // Clearing AttachmentData keeps the raw bytes out of the item JSON encrypted
                // below.
                attachmentItem.AttachmentData = null;
            }

            // A password without a password data header gets a new 32-byte key stored in the
            // metadata. The password is then replaced by a SensitiveProperty JSON that wraps the
            // encrypted text.
            if (!Utils.ValidateHeaderFromBase64(attachmentItem.Password, DataType.Password))
            {
                byte[] passwordKeyBytes = Managed.GenerateKey(32);
                attachMeta.Metadata.PasswordKey = Convert.ToBase64String(passwordKeyBytes);

                string encryptedPassword = Managed.EncryptWithKeyAsBase64String(attachmentItem.Password, passwordKeyBytes);

                var sensitiveProperty = new SensitiveProperty()
                {
                    Data = encryptedPassword,
                    Type = SensitivePropertyType.Password
                };

                attachmentItem.Password = JsonManager.SaveObjectToString(sensitiveProperty, Newtonsoft.Json.Formatting.None);
            }

            attachMeta.Data = JsonManager.SaveObjectToString(attachmentItem, Newtonsoft.Json.Formatting.None);
            attachMeta.Data = Managed.EncryptWithKeyAsBase64String(attachMeta.Data, GetHubKey(dataSourceID));

            // Falls back to the attachment ID when no file name is known.
            if (string.IsNullOrEmpty(attachMeta.Metadata.Filename))
            {
                attachMeta.Metadata.Filename = attachMeta.Id.ToString();
            }

            GetClient(dataSourceID).PutAttachment(repositoryID, connectionID, attachmentItem.ID, attachMeta, encryptedData);
        }

        /// <summary>
        /// Saves a connection whose Group may hold several paths separated by ';'. Missing folders
        /// are created first, extra paths become shortcuts, and the connection itself is then saved
        /// under its first path. Returns the SaveConnectionAsEntry result.
        /// </summary>
        public static bool SaveConnection(Guid dataSourceID, Guid repositoryID, Connection toSave)
        {
            var currentConnections = GetCurrentConnections(dataSourceID, repositoryID);

            var engine = EngineCurrencyManager.Engine(dataSourceID);
            // A missing engine is only logged; SplitInGroupConnections then receives null.
            if (engine == null)
            {
                LogManager.LogDebug("DaldevelHubDataSourceManager - DataSourceID not found: " + dataSourceID);
            }

            var groups = toSave.Group.Split(';').ToList();

            foreach (var group in groups)
            {
                // Virtual folders are implied by a path but don't exist yet. Each is saved as a
                // real folder and added to both the engine and the local list, so parent lookups
                // for later folders, shortcuts and the connection can find it.
                foreach (var virtualGroup in GroupConnectionManager.SplitInGroupConnections(engine, group, false, toSave.ConnectionType == ConnectionType.PatternFolderConnection).Where(c => c.GroupDetails.IsVirtual))
                {
                    virtualGroup.GroupDetails.IsVirtual = false;
                    SaveConnectionAsEntry(dataSourceID, repositoryID, virtualGroup, currentConnections.ToArray());
                    AddToCurrentConnections(dataSourceID, repositoryID, virtualGroup);
                    currentConnections.Add(virtualGroup);
                }
            }

            // If there are groups other than the first one, it's because we set a shortcut to a connection in multiple folders.
            foreach (var group in groups.Skip(1))
            {
                // For example, Group A;B\C keeps A as the connection's folder and adds a shortcut
                // placed in B\C that targets the connection's ID.
                var shortcut = CreateShortcut(currentConnections, toSave, group);
                GetClient(dataSourceID).PutEntry(repositoryID, shortcut.Id, shortcut);
            }

            // Only the first path is stored on the entry itself.
            toSave.Group = groups.First();
            var result = SaveConnectionAsEntry(dataSourceID, repositoryID, toSave, currentConnections.ToArray());

            AddToCurrentConnections(dataSourceID, repositoryID, toSave);
            return result;
        }

        /// <summary>
        /// Returns the configuration's own ID, not templateID.
        /// </summary>
        public static string SavePasswordTemplate(Guid dataSourceID, Guid templateID, PasswordConfiguration passwordConfiguration)
        {
            GetClient(dataSourceID).PutPasswordTemplate(templateID, ConvertPasswordConfigurationToPasswordTemplate(passwordConfiguration));
            return passwordConfiguration.ID;
        }

        /// <summary>
        /// Templates are converted with an empty repository ID and stored under the connection ID.
        /// Conversion encrypts the connection's values in place, so afterwards they are decrypted
        /// back with the keys just written into the entry metadata.
        /// </summary>
        public static bool SaveTemplate(Guid dataSourceID, Connection toSave)
        {
            var entry = ConvertConnectionToEntry(dataSourceID, Guid.Empty, toSave, false, Array.Empty<Connection>());

            var template = new EntryTemplate
            {
                Audit = entry.Audit,
                Data = entry.Data,
                Id = entry.Id,
                Metadata = entry.Metadata
            };

            template.Metadata.Name = toSave.TemplateName;

            GetClient(dataSourceID).PutEntryTemplate(toSave.ID, template);

            ResolveEntryTemplateSensitivesAndPasswords(entry, toSave);

            return true;
        }

        /// <summary>
        /// Moves connections between vaults in one request. The first connection is the main entry
        /// and the rest are sent as destination entries.
        /// </summary>
        public static void TransferConnectionsRemotely(Guid dataSourceID,
            Connection[] connectionsToTransfer,
            Guid sourceRepositoryID,
            Guid destinationRepositoryID)
        {
            var client = GetClient(dataSourceID);

            var moveRequest = new MoveRequest
            {
                SourceVaultId = sourceRepositoryID,
                DestinationVaultId = destinationRepositoryID,
                DestinationEntryRequests = new List<EntryRequest>()
            };

            // The first connection's ID is captured before IDs are regenerated, because the
            // request needs the original.
            var rootId = connectionsToTransfer.First().ID;

            // Connections get new IDs, and the out map goes from old IDs to new ones.
            connectionsToTransfer = ConnectionManager.ChangeConnectionsIDs(connectionsToTransfer, out var oldIdsToNewIds);

            var main = connectionsToTransfer.First();

            // The map is reversed into new-to-old Guids, so each converted connection can report
            // its original ID.
            var idsMap = oldIdsToNewIds.ToDictionary(keyValuePair => ExtensionUtils.ToGuid(keyValuePair.Value), keyValuePair => ExtensionUtils.ToGuid(keyValuePair.Key));

            // A null connection list skips the parent lookup, so the main entry has no ParentId.
            // The conversion also writes the destination vault as the repository inside each
            // connection's JSON.
            moveRequest.MainEntryRequest = new EntryRequest
            {
                OriginalId = rootId,
                Entry = ConvertConnectionToEntryForTransfer(dataSourceID, sourceRepositoryID, destinationRepositoryID, main, true, null)
            };

            foreach (var connection in connectionsToTransfer.Skip(1))
            {
                // Other entries resolve their parent among the transferred connections. One absent
                // from the map uses its own ID as the original.
                var destinationEntryRequest = new EntryRequest
                {
                    OriginalId = idsMap.ContainsKey(connection.ID)
                        ? idsMap[connection.ID]
                        : connection.ID,
                    Entry = ConvertConnectionToEntryForTransfer(dataSourceID, sourceRepositoryID, destinationRepositoryID, connection, true, connectionsToTransfer)
                };

                moveRequest.DestinationEntryRequests.Add(destinationEntryRequest);
            }

            client.MoveEntry(moveRequest);
        }

        /// <summary>
        /// Serializes the page to JSON, encrypts it with the hub key and PUTs it under the page ID
        /// parsed from handbook.ID.
        /// </summary>
        public static void UpdateHandbookPage(Guid dataSourceID, Guid repositoryID, Guid connectionID, Business.Connections.ConnectionHandbookPage handbook)
        {
            var handbookPage = new HandbookPage()
            {
                Id = Guid.Parse(handbook.ID),
                Name = handbook.Name,
                Data = JsonManager.SaveObjectToString(handbook, Newtonsoft.Json.Formatting.None)
            };
            handbookPage.Data = Managed.EncryptWithKeyAsBase64String(handbookPage.Data, GetHubKey(dataSourceID));
            GetClient(dataSourceID).PutHandbookPage(repositoryID, connectionID, handbookPage.Id, handbookPage);
        }

        /// <summary>
        /// Keeps the engine's list in step with server writes. It does nothing when
        /// GetConnectionEngine finds no matching engine.
        /// </summary>
        private static void AddToCurrentConnections(Guid dataSourceID, Guid repositoryID, Connection connection)
        {
            var engine = GetConnectionEngine(dataSourceID, repositoryID);
            engine?.InternalConnectionList.Add(connection);
        }

        /// <summary>
        /// Audit user IDs are turned into names; an unknown ID gives an empty name.
        /// </summary>
        private static void ApplyAuditToConnection(Entry entry, Connection connection, Dictionary<Guid, UserHistory> histories)
        {
            connection.CreatedBy = histories.ContainsKey(entry.Audit.CreatedBy)
                ? histories[entry.Audit.CreatedBy].Name
                : String.Empty;
            connection.CreationDateTime = entry.Audit.CreatedDate;
            connection.UpdatedBy = histories.ContainsKey(entry.Audit.ModifiedBy)
                ? histories[entry.Audit.ModifiedBy].Name
                : String.Empty;
            connection.UpdateDateTime = entry.Audit.ModifiedDate;
        }

        /// <summary>
        /// Applies entry-level rights from the vault permissions, then appends the export,
        /// security-editing and log-viewing rights, which fall back to Denied.
        /// </summary>
        private static void ApplyPermissionsToConnection(Connection connection, User user, VaultPermission permissions)
        {
            ApplyPermissionsToConnection(connection, user, permissions.ToEntryPermission());

            connection.Security.Permissions = connection.Security.Permissions.Concat(new[] //NOSONAR
            {
                CreateAPermission(SecurityRoleRight.Export, permissions.ExportEntries, user.Id, SecurityRoleOverride.Denied),
                CreateAPermission(SecurityRoleRight.EditSecurity, permissions.EditEntries, user.Id, SecurityRoleOverride.Denied),
                CreateAPermission(SecurityRoleRight.LogView, permissions.ViewActivityLogs, user.Id, SecurityRoleOverride.Denied)
            }).ToArray();
        }

        /// <summary>
        /// Translates Hub permissions into the local role model for the current user. Each right is
        /// Granted when allowed and otherwise gets the fallback override. Execute, Midification and
        /// AssignedUser are passed as true, so they are granted whatever the Hub permissions say.
        /// </summary>
        private static void ApplyPermissionsToConnection(Connection connection, User user, EntryPermission entryPermissions)
        {
            connection.Security.RoleOverride = SecurityRoleOverride.Granted;
            connection.Security.ViewOverride = SecurityRoleOverride.Everyone;

            // Offline availability follows the user's flag, not the entry.
            if (user.CanAccessOffline)
            {
                connection.Security.AllowOffline = AllowOffline.Yes;
            }
            else
            {
                connection.Security.AllowOffline = AllowOffline.No;
            }

            // For the root, a right that isn't allowed is Denied; other connections fall back to
            // LinkUserGroup.
            var expectedDenied = connection.ConnectionType == ConnectionType.VirtualConnectionUI
                ? SecurityRoleOverride.Denied
                : SecurityRoleOverride.LinkUserGroup;

            // Folders and the root are not leaves; see CreateAPermissionBasedOnParent for how this
            // changes ChildAdd.
            var isLeaf = connection.ConnectionType != ConnectionType.PatternFolderConnection && connection.ConnectionType != ConnectionType.VirtualConnectionUI;

            connection.Security.Permissions = new[]
            {
                CreateAPermission(SecurityRoleRight.Execute, true, user.Id, expectedDenied),
                CreateAPermissionBasedOnParent(SecurityRoleRight.ChildAdd, entryPermissions.AddEntries, user.Id, isLeaf),
                CreateAPermission(SecurityRoleRight.History, entryPermissions.ViewEntryHistory, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.Delete, entryPermissions.DeleteEntries, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.Edit, entryPermissions.EditEntries, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.Attachement, entryPermissions.ManageAttachments, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.NonSensibleEdit, entryPermissions.EditEntries, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.Handbook, entryPermissions.ManageDocumentation, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.HandbookExport, false, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.PasswordEdit, entryPermissions.EditEntries, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.AdvancedExecute, entryPermissions.ExecuteEntries, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.Midification, true, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.AssignedUser, true, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.CredentialView, entryPermissions.ViewPassword, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.PasswordHistory, entryPermissions.ViewPasswordHistory, user.Id, expectedDenied),
                CreateAPermission(SecurityRoleRight.HandbookExport, false, user.Id, expectedDenied)
            };
        }

        /// <summary>
        /// Builds a path when parents are already converted. A folder gets its parent's Group plus
        /// its own name, and anything else takes the parent's Group. For example, parent Group A\B
        /// gives folder C the path A\B\C and a plain entry the path A\B.
        /// </summary>
        private static string BuildConnectionGroup(IReadOnlyDictionary<Guid, Connection> connections, Entry entry, string originalGroup)
        {
            // V1 entries keep the group stored in their own data.
            if (entry.Metadata.VaultVersion <= VaultVersion.V1)
            {
                return originalGroup;
            }

            // An entry without a parent sits at the top level with an empty path.
            if (!entry.Metadata.ParentId.HasValue)
            {
                return string.Empty;
            }

            return (connections.ContainsKey(entry.Metadata.ParentId.Value)
                       ? connections[entry.Metadata.ParentId.Value].Group
                       : string.Empty)
                   + (entry.Metadata.Type == EntryType.Folder ? "\\" + entry.Metadata.Name : string.Empty);
        }

        /// <summary>
        /// Builds a path from raw entries by walking ParentId links upward and putting each parent
        /// name in front. A folder starts from its own name, so its path ends with itself.
        /// </summary>
        private static string BuildConnectionGroup(ICollection<Entry> entries, Entry entry, string originalGroup)
        {
            if (entry.Metadata.VaultVersion <= VaultVersion.V1)
            {
                return originalGroup;
            }

            var group = entry.Metadata.Type == EntryType.Folder ? entry.Metadata.Name : string.Empty;
            string fallback = group;

            var parentId = entry.Metadata.ParentId;
            var count = 0;
            // count++ runs only while ParentId has a value, so it counts the parents walked. The
            // limit test uses the value from before the increment.
            while (parentId.HasValue && count++ <= MAX_NESTED_FOLDERS)
            {
                var parent = entries.ToList().Find(e => e.Id == parentId);

                // A missing parent stops the walk and returns the part built so far.
                if (parent == null)
                {
                    return group;
                }

                group = string.IsNullOrEmpty(group) ? parent.Metadata.Name : parent.Metadata.Name + "\\" + group;
                parentId = parent.Metadata.ParentId;
            }

            // When the walk ends normally, count equals the number of parents walked. So 20 or
            // more parents return only the entry's own folder name, or an empty string for a
            // non-folder. For example, 19 parents give the full path and 20 give the fallback.
            if (count >= MAX_NESTED_FOLDERS)
            {
                // Fallback, too nested.
                return fallback;
            }

            return group;
        }

        /// <summary>
        /// Serializes the log entity, encrypts it with the hub key and base64-encodes it. Missing
        /// connection or repository IDs become Guid.Empty.
        /// </summary>
        private static OpenedEntry ConvertConnectionLogEntityToOpenedEntry(Guid dataSourceID, ConnectionLogEntity connectionLogEntity)
        {
            var hubKeyBytes = GetHubKey(dataSourceID);

            var data = Managed.EncryptWithKey(JsonManager.SaveObjectToString(connectionLogEntity, Newtonsoft.Json.Formatting.None), hubKeyBytes);
            var encryptedData = Utils.EncodeToBase64String(data);

            return new OpenedEntry
            {
                Id = connectionLogEntity.ID,
                EntryId = connectionLogEntity.ConnectionID ?? Guid.Empty,
                VaultId = connectionLogEntity.RepositoryID ?? Guid.Empty,
                Data = encryptedData,
                Name = connectionLogEntity.ConnectionName
            };
        }

        /// <summary>
        /// Override JSON is encoded as UTF-8, encrypted with the hub key and base64-encoded, the
        /// reverse of ConvertEntryOverrideToConnectionOverride.
        /// </summary>
        private static EntryOverride ConvertConnectionOverrideToEntryOverride(Guid dataSourceID, Guid repositoryId, BaseConnectionOverride connectionOverride)
        {
            var hubKeyBytes = GetHubKey(dataSourceID);

            var data = Managed.EncryptWithKey(Utils.StringToUtf8ByteArray(JsonManager.SaveObjectToString(connectionOverride, Newtonsoft.Json.Formatting.None)), hubKeyBytes);
            var encryptedData = Utils.EncodeToBase64String(data);

            return new EntryOverride
            {
                Data = encryptedData,
                EntryId = connectionOverride.ConnectionID,
                VaultId = repositoryId
            };
        }

        /// <summary>
        /// The version number becomes the row ID. A version whose created and modified dates match
        /// is an insert (i), and any other is an update (u). Data holds the serialized connection
        /// of that version.
        /// </summary>
        private static ConnectionHistoryEntity ConvertConnectionToConnectionHistoryEntity(Entry previousEntry,
            Connection connection, ICollection<UserHistory> users)
        {
            var entity = new ConnectionHistoryEntity
            {
                ID = previousEntry.Metadata.Version,
                ConnectionID = connection.ID,
                RepositoryID = Guid.Parse(connection.RepositoryID)
            };

            entity.HistoryType = previousEntry.Audit.CreatedDate == previousEntry.Audit.ModifiedDate ? "i" : "u";

            entity.ConnectionType = (int)connection.ConnectionType;
            entity.ConnectionSubType = connection.ConnectionSubType;
            entity.GroupName = connection.Group;
            entity.Name = connection.Name;
            entity.CreationDate = connection.CreationDateTime;
            entity.Description = connection.Description;
            entity.ModifiedDate = previousEntry.Audit.ModifiedDate.ToLocalTime();
            entity.ModifiedUsername = users.First(u => u.Id.Equals(previousEntry.Audit.ModifiedBy)).Name;
            entity.ModifiedLoggedUserName = entity.ModifiedUsername;
            entity.Data = SerializationManager.SaveObjectToString(connection);

            return entity;
        }

        /// <summary>
        /// Plain save conversion: the same as a transfer with no destination vault.
        /// </summary>
        private static Entry ConvertConnectionToEntry(Guid dataSourceID, Guid repositoryID, Connection connection, bool excludeSensitivesOrPasswords,
            Connection[] currentConnections)
        {
            return ConvertConnectionToEntryForTransfer(dataSourceID, repositoryID, null, connection, excludeSensitivesOrPasswords, currentConnections);
        }

        /// <summary>
        /// Turns a connection into a Hub entry and changes the connection along the way: its
        /// repository ID, its security and, unless excluded, its keys and the encryption of its
        /// values. Shortcuts carry only metadata; other entries get the connection JSON encrypted
        /// with the hub key.
        /// </summary>
        private static Entry ConvertConnectionToEntryForTransfer(Guid dataSourceID,
            Guid sourceRepositoryID, Guid? destinationRepositoryId, Connection connection, bool excludeSensitivesOrPasswords,
            Connection[] currentConnections)
        {
            // Stored entries carry no local permissions; GetConnections rebuilds them from Hub
            // permissions on load.
            connection.RepositoryID = sourceRepositoryID.ToString();
            connection.Security.RoleOverride = SecurityRoleOverride.Global;
            connection.Security.Permissions = Array.Empty<ConnectionPermission>();
            var entry = new Entry
            {
                Id = connection.ID,
                Metadata = new EntryMetadata
                {
                    Name = string.IsNullOrEmpty(connection.Name) ? connection.ConnectionType.ToString() : connection.Name,
                    Type = connection.ConnectionType == ConnectionType.PatternFolderConnection
                        ? EntryType.Folder
                        : connection.ConnectionType == ConnectionType.Shortcut ? EntryType.Shortcut : EntryType.Entry,
                    ConnectionType = (int)connection.ConnectionType,
                    VaultVersion = VaultVersion.V2,
                    ProtectPermissions = true
                }
            };

            // Stamps the entry with the local time of the password change.
            if (connection.Hub.HasPasswordChanged)
            {
                entry.Metadata.PasswordChanged = DateTime.Now;
            }

            // Set after the source repository was assigned above. The serialized JSON therefore
            // carries the destination vault, while the key lookups below still use the source
            // vault.
            if (destinationRepositoryId.HasValue)
            {
                connection.RepositoryID = destinationRepositoryId.Value.ToString();
            }

            // A null list means no parent lookup, so the entry sits at the vault's top level.
            entry.Metadata.ParentId = currentConnections != null ? FindParentConnectionId(currentConnections, connection) : null;

            // Shortcuts return without Data, carrying only the target ID.
            if (entry.Metadata.Type == EntryType.Shortcut)
            {
                entry.Metadata.TargetEntryId = ExtensionUtils.ToGuid(connection.Shortcut.SourceID);
                return entry;
            }

            if (!excludeSensitivesOrPasswords)
            {
                // An entry never updated since creation, or a template, gets fresh 32-byte keys.
                // Existing encrypted values are decrypted first, then keys are generated, stored
                // in metadata and cached so later lookups skip the server. Otherwise the server's
                // existing keys are reused.
                if (!connection.UpdateDateTime.HasValue
                    || connection.UpdateDateTime <= connection.CreationDateTime
                    || connection.SharedTemplate)
                {
                    ResolveSensitives(dataSourceID, connection);
                    ResolvePasswords(dataSourceID, connection);
                    connection.Hub.SensitiveKey = Managed.GenerateKey(32);
                    entry.Metadata.SensitiveKey = Utils.EncodeToBase64String(connection.Hub.SensitiveKey);

                    connection.Hub.PasswordKey = Managed.GenerateKey(32);
                    entry.Metadata.PasswordKey = Utils.EncodeToBase64String(connection.Hub.PasswordKey);
                    sensitiveKeys.Set(dataSourceID, sourceRepositoryID, connection.ID, new EntrySensitive { SensitiveKey = entry.Metadata.SensitiveKey });
                    passwordKeys.Set(dataSourceID, sourceRepositoryID, connection.ID, new EntryPassword { PasswordKey = entry.Metadata.PasswordKey });
                }
                else
                {
                    var sensitiveInfo = GetConnectionSensitiveInformation(dataSourceID, sourceRepositoryID, connection.ID);
                    connection.Hub.SensitiveKey = Utils.Base64StringToByteArray(sensitiveInfo.SensitiveKey ?? string.Empty);
                    ResolveSensitives(dataSourceID, connection);

                    var passwordInfo = GetConnectionPasswordInformation(dataSourceID, sourceRepositoryID, connection.ID);
                    connection.Hub.PasswordKey = Utils.Base64StringToByteArray(passwordInfo.PasswordKey ?? string.Empty);
                    ResolvePasswords(dataSourceID, connection);
                }

                // Values are encrypted on the connection instance itself, which the serialization
                // below captures.
                connection.EncryptSensitives(connection.Hub.SensitiveKey);
                connection.EncryptPasswords(connection.Hub.PasswordKey);
            }

            // When excludeSensitivesOrPasswords is set, values are serialized as they stand,
            // without the key steps above.
            var json = JsonManager.SaveObjectToString(connection, Newtonsoft.Json.Formatting.None);

            entry.Data = Managed.EncryptWithKeyAsBase64String(json, GetHubKey(dataSourceID));
            return entry;
        }

        /// <summary>
        /// The ID comes from the entry ID's hash code, because deleted rows have no version.
        /// ConnectionType is left at 0.
        /// </summary>
        private static ConnectionHistoryEntity ConvertDeletedEntryToConnectionHistoryEntry(DeletedEntry deletedEntry, Guid repositoryId, ICollection<UserHistory> users)
        {
            var user = users.First(u => u.Id.Equals(deletedEntry.Audit.ModifiedBy));

            return new ConnectionHistoryEntity
            {
                ID = deletedEntry.EntryId.GetHashCode(),
                HistoryType = "d",
                ConnectionID = deletedEntry.EntryId,
                RepositoryID = repositoryId,
                Name = deletedEntry.Name,
                ConnectionType = 0,
                CreationDate = deletedEntry.Audit.CreatedDate,
                ModifiedUsername = user.Name,
                ModifiedLoggedUserName = user.Email,
                ModifiedDate = deletedEntry.Audit.ModifiedDate
            };
        }

        /// <summary>
        /// Decodes base64, decrypts with the hub key, reads the UTF-8 JSON, and restores the entry
        /// ID as ConnectionID.
        /// </summary>
        private static BaseConnectionOverride ConvertEntryOverrideToConnectionOverride(Guid dataSourceID, EntryOverride entryOverride)
        {
            var connectionOverride = JsonManager.LoadObjectFromString<BaseConnectionOverride>(
                Utils.ByteArrayToUtf8String(
                    Managed.DecryptWithKey(
                        Utils.Base64StringToByteArray(entryOverride.Data),
                        GetHubKey(dataSourceID))));

            connectionOverride.ConnectionID = entryOverride.EntryId;

            return connectionOverride;
        }

        /// <summary>
        /// Checked out wins over locked for edit, which wins over opened; with none of them set,
        /// State keeps its default. The user who last modified the state is reported as its
        /// creator.
        /// </summary>
        private static ConnectionStateInformationDetail ConvertEntryStateToConnectionStateInformationDetail(Dictionary<Guid, UserHistory> userHistories, EntryState es)
        {
            var user = userHistories.ContainsKey(es.Audit.ModifiedBy) ? userHistories[es.Audit.ModifiedBy] : null;

            var detail = new ConnectionStateInformationDetail
            {
                RepositoryID = es.VaultId,
                ConnectionID = es.EntryId,
                UserID = es.Audit.ModifiedBy,
                CreationDate = es.Audit.ModifiedDate,
                CreationUsername = user?.Name,
                CreationLoggedUserName = user?.Email,
                ExpirationDate = es.ExpirationDate,
                Comment = es.Comment
            };

            if (es.IsCheckedOut)
            {
                detail.State = ConnectionStateType.CheckOut;
            }
            else if (es.IsLockedForEdit)
            {
                detail.State = ConnectionStateType.LockEdit;
            }
            else if (es.IsOpened)
            {
                detail.State = ConnectionStateType.Running;
            }

            return detail;
        }

        /// <summary>
        /// Shared decoding for all entry conversions. It decrypts Data with the hub key, then
        /// overrides repository, ID and name with the server's values. It also re-wraps the entry's
        /// per-entry keys under the hub key in connection.Hub for DecryptHubConnectionKeys.
        /// </summary>
        private static Connection ConvertEntryToCommonConnection(Guid dataSourceID, Guid repositoryID, Entry entry)
        {
            var connection = JsonManager.LoadObjectFromString<Connection>(Managed.DecryptWithKeyAsUtf8String(entry.Data, GetHubKey(dataSourceID)));
            connection.RepositoryID = repositoryID.ToString();
            connection.ID = entry.Id;
            connection.Name = String.IsNullOrEmpty(entry.Metadata.Name) ? connection.ConnectionType.ToString() : entry.Metadata.Name;
            // IsPrivate reflects PrivateConnectionManager's state at load time.
            connection.IsPrivate = PrivateConnectionManager.IsCurrent;

            connection.Hub.EncryptedPasswordKey = EncryptHubConnectionKey(dataSourceID, entry.Metadata.PasswordKey);
            connection.Hub.EncryptedSensitiveKey = EncryptHubConnectionKey(dataSourceID, entry.Metadata.SensitiveKey);

            return connection;
        }

        /// <summary>
        /// Builds the path from already converted connections; see the dictionary overload of
        /// BuildConnectionGroup.
        /// </summary>
        private static Connection ConvertEntryToConnection(Guid dataSourceID, Guid repositoryID, Entry entry, Connection[] connections)
        {
            var connection = ConvertEntryToCommonConnection(dataSourceID, repositoryID, entry);
            connection.Group = BuildConnectionGroup(connections.ToDictionary(c => c.ID), entry, connection.Group);

            return connection;
        }

        private static Connection ConvertEntryToConnection(Guid dataSourceID, Guid repositoryID, Entry entry, ICollection<Entry> entries)
        {
            var connection = ConvertEntryToCommonConnection(dataSourceID, repositoryID, entry);
            connection.Group = BuildConnectionGroup(entries, entry, connection.Group);

            return connection;
        }

        /// <summary>
        /// Recent entries keep the group stored in their data, because no path is rebuilt.
        /// </summary>
        private static Connection ConvertEntryToMRUConnection(Guid dataSourceID, Guid repositoryID, Entry entry)
        {
            return ConvertEntryToCommonConnection(dataSourceID, repositoryID, entry);
        }

        private static ConnectionLogEntity ConvertLogToConnectionLogEntity(Log log, Guid repositoryID, ICollection<UserHistory> users)
        {
            return ConvertLogToConnectionLogEntity(log, repositoryID, Guid.Empty, users);
        }

        /// <summary>
        /// Log rows get the same start and end instant. An empty connection ID is replaced by a
        /// random GUID, and the message is the translated template formatted with the log
        /// arguments.
        /// </summary>
        private static ConnectionLogEntity ConvertLogToConnectionLogEntity(Log log, Guid repositoryID, Guid connectionId, ICollection<UserHistory> users)
        {
            return new ConnectionLogEntity
            {
                RepositoryID = repositoryID,
                ConnectionID = Guid.Empty.Equals(connectionId) ? Guid.NewGuid() : connectionId,
                ID = log.Id,
                StartDateTime = log.DateTime.ToLocalTime(),
                StartDateTimeUTC = log.DateTime,
                EndDateTime = log.DateTime.ToLocalTime(),
                EndDateTimeUTC = log.DateTime,
                Message = string.Format(LocalizationManager.Source.GetTranslation(log.Message), log.Arguments.Select(a => (object)a).ToArray()),
                Username = users.First(u => u.Id.Equals(log.UserId)).Name,
                CanModify = false
            };
        }

        /// <summary>
        /// Decrypts the stored log entity and overwrites its IDs and dates with the server's
        /// values. LoggedUserName is the creator's email, or null when the user isn't in the map.
        /// </summary>
        private static ConnectionLogEntity ConvertOpenedEntryToConnectionLogEntity(Guid dataSourceID, OpenedEntry openedEntry,
            Dictionary<Guid, UserHistory> usersById)
        {
            var hubKeyBytes = GetHubKey(dataSourceID);
            var connectionLogEntity = JsonManager.LoadObjectFromString<ConnectionLogEntity>(
                Managed.DecryptWithKeyAsUtf8String(Utils.Base64StringToByteArray(openedEntry.Data), hubKeyBytes));

            var user = usersById.ContainsKey(openedEntry.Audit.CreatedBy) ? usersById[openedEntry.Audit.CreatedBy] : null;

            connectionLogEntity.ID = openedEntry.Id;
            connectionLogEntity.ConnectionID = openedEntry.EntryId;
            connectionLogEntity.RepositoryID = openedEntry.VaultId;
            connectionLogEntity.CreationDate = openedEntry.Audit.CreatedDate;
            connectionLogEntity.StartDateTime = openedEntry.Audit.CreatedDate;
            connectionLogEntity.StartDateTimeUTC = openedEntry.Audit.CreatedDate.ToUniversalTime();
            connectionLogEntity.LoggedUserName = user?.Email;

            return connectionLogEntity;
        }

        /// <summary>
        /// Minimum counts are sent as null when their character class is disabled. The custom
        /// minimum is null when no custom characters are set.
        /// </summary>
        private static PasswordTemplate ConvertPasswordConfigurationToPasswordTemplate(PasswordConfiguration configuration)
        {
            var template = new PasswordTemplate
            {
                Id = Guid.Parse(configuration.ID),
                Name = configuration.Name,
                MinPasswordLength = configuration.Length,
                LowercaseCharUsage = configuration.IncludeLowerCase,
                MinLowercaseLetterCount = configuration.IncludeLowerCase ? configuration.LowerCaseMin : (int?)null,
                UppercaseCharUsage = configuration.IncludeUpperCase,
                MinUppercaseLetterCount = configuration.IncludeUpperCase ? configuration.UpperCaseMin : (int?)null,
                DigitCharUsage = configuration.IncludeDigits,
                MinDigitCharCount = configuration.IncludeDigits ? configuration.DigitsMin : (int?)null,
                CustomChars = configuration.CustomCharacters,
                MinCustomCharCount = string.IsNullOrEmpty(configuration.CustomCharacters) ? (int?)null : configuration.CustomCharactersMin,
                ExcludedChars = configuration.ExcludeCharacters,
                MinSymbolCharCount = configuration.IncludeSpecialChar ? configuration.Symbols : (int?)null
            };

            return template;
        }

        private static MRUConnection ConvertRecentEntryToMRUConnection(Guid dataSourceID, RecentEntry recentEntry)
        {
            return new MRUConnection(ConvertEntryToMRUConnection(dataSourceID, recentEntry.VaultId, recentEntry.Entry))
            {
                Date = recentEntry.Date.ToLocalTime()
            };
        }

        /// <summary>
        /// Builds a user entity with the add, edit and delete flags set to true; per-connection
        /// rights come from ApplyPermissionsToConnection. The full name fills FirstName, and
        /// LastName is empty.
        /// </summary>
        private static UserEntity ConvertUserToUserEntity(User userToConvert)
        {
            return new UserEntity
            {
                ID = userToConvert.Id,
                UserAccount = new UserAccountEntity
                {
                    ID = userToConvert.Id,
                    Email = userToConvert.Email,
                    FullName = userToConvert.Name,
                    HasPrivateVault = true,
                    CreationDate = userToConvert.Audit.CreatedDate.ToLocalTime(),
                    ModifiedDate = userToConvert.Audit.ModifiedDate.ToLocalTime()
                },
                UserProfile = new UserProfileEntity
                {
                    ID = userToConvert.Id,
                    CreationDate = userToConvert.Audit.CreatedDate.ToLocalTime(),
                    UserID = userToConvert.Id,
                    FirstName = userToConvert.Name,
                    LastName = string.Empty
                },
                UserSecurity = new UserSecurityEntity
                {
                    ID = userToConvert.Id,
                    LoginEmail = userToConvert.Email,
                    Name = userToConvert.Name,
                    IsAdministrator = userToConvert.IsAdministrator,
                    CanAdd = true,
                    CanEdit = true,
                    CanDelete = true,
                    CustomSecurityEntity = new CustomSecurity
                    {
                        OfflineMode = userToConvert.CanAccessOffline ? OfflineMode.Standard : OfflineMode.Disable
                    }
                }
            };
        }

        /// <summary>
        /// Granted when allowed, otherwise the given fallback override, for a single role named by
        /// the user ID.
        /// </summary>
        private static ConnectionPermission CreateAPermission(SecurityRoleRight right, bool can, Guid userID, SecurityRoleOverride expectedDenied)
        {
            return new ConnectionPermission
            {
                Override = can ? SecurityRoleOverride.Granted : expectedDenied,
                Right = right,
                Roles = new[] { userID.ToString() }
            };
        }

        /// <summary>
        /// Used for ChildAdd. On a leaf, an allowed right defers to LinkUserGroup; on a folder or
        /// the root, it is Granted. A right that isn't allowed is Denied.
        /// </summary>
        private static ConnectionPermission CreateAPermissionBasedOnParent(SecurityRoleRight right, bool can, Guid userID, bool isLeaf)
        {
            return new ConnectionPermission
            {
                Override = can ? (isLeaf ? SecurityRoleOverride.LinkUserGroup : SecurityRoleOverride.Granted) : SecurityRoleOverride.Denied,
                Right = right,
                Roles = new[] { userID.ToString() }
            };
        }

        /// <summary>
        /// HttpClient whose handler is a HubClientDelegate over the data source's web
        /// authentication. The user agent is replaced by the application label and version.
        /// </summary>
        private static HttpClient CreateHttpClient(HubConnectionDataSource dataSource)
        {
            var hubClient = new HttpClient(new HubClientDelegate(dataSource.WebAuthentication));

            hubClient.DefaultRequestHeaders.UserAgent.Clear();
            hubClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(UIResources.lblRDM, ApplicationManager.Version));
            return hubClient;
        }

        /// <summary>
        /// Builds a V2 shortcut entry that targets the connection, with no Data. Its parent is
        /// found from the given path, which is handled as a folder path when the target is a
        /// folder.
        /// </summary>
        private static Entry CreateShortcut(List<Connection> connections, Connection connection, string path)
        {
            var shortcut = new Entry
            {
                Id = Guid.NewGuid(),
                Metadata = new EntryMetadata
                {
                    Name = connection.Name,
                    Type = EntryType.Shortcut,
                    ParentId = FindParentConnectionId(connections.ToArray(), path, connection.ConnectionType == ConnectionType.PatternFolderConnection),
                    TargetEntryId = connection.ID,
                    VaultVersion = VaultVersion.V2
                },
                Data = null
            };

            return shortcut;
        }

        /// <summary>
        /// Foreign values belong to other connections. Each one is decrypted with its source
        /// connection's password key and written back into its property.
        /// </summary>
        private static void DecryptForeignPasswords(Guid dataSourceID, Connection connection)
        {
            foreach (var definition in connection.GetForeignSensitivePropertyDefinitions(SensitivePropertyType.Password))
            {
                Guid repositoryId = Guid.Parse(definition.Value.SourceRepositoryId);
                Guid connectionId = Guid.Parse(definition.Value.SourceConnectionId);

                var keyBytes = Convert.FromBase64String(GetConnectionPasswordInformation(dataSourceID, repositoryId, connectionId).PasswordKey ?? string.Empty);
                connection.SetSensitivePropertyValueFromString(definition, connection.DecryptForeignSensitiveOrPassword(definition.Value, keyBytes));
            }
        }

        /// <summary>
        /// Sensitive counterpart of DecryptForeignPasswords, using each source connection's
        /// sensitive key.
        /// </summary>
        private static void DecryptForeignSensitives(Guid dataSourceID, Connection connection)
        {
            foreach (var definition in connection.GetForeignSensitivePropertyDefinitions(SensitivePropertyType.Sensitive))
            {
                Guid repositoryId = Guid.Parse(definition.Value.SourceRepositoryId);
                Guid connectionId = Guid.Parse(definition.Value.SourceConnectionId);

                var keyBytes = Convert.FromBase64String(GetConnectionSensitiveInformation(dataSourceID, repositoryId, connectionId).SensitiveKey ?? string.Empty);
                connection.SetSensitivePropertyValueFromString(definition, connection.DecryptForeignSensitiveOrPassword(definition.Value, keyBytes));
            }
        }

        /// <summary>
        /// Null for an empty key; otherwise the base64 text is decrypted with the hub key.
        /// </summary>
        private static byte[] DecryptHubConnectionKey(Guid dataSourceID, string base64Key)
        {
            if (string.IsNullOrEmpty(base64Key))
            {
                return null;
            }

            byte[] hubKeyBytes = GetHubKey(dataSourceID);

            return Managed.DecryptWithKey(Utils.DecodeFromBase64(base64Key), hubKeyBytes);
        }

        /// <summary>
        /// Wraps a plain base64 per-entry key with the hub key; null when the entry has no key.
        /// </summary>
        private static string EncryptHubConnectionKey(Guid dataSourceID, string base64Key)
        {
            if (string.IsNullOrEmpty(base64Key))
            {
                return null;
            }

            byte[] hubKeyBytes = GetHubKey(dataSourceID);

            return Managed.EncryptWithKeyAsBase64String(Utils.DecodeFromBase64(base64Key), hubKeyBytes);
        }

        /// <summary>
        /// Looks up the connection only to attach it to the exception. When it is loaded in neither
        /// manager, the check is skipped after a debug log.
        /// </summary>
        private static void EnsureValidForDecryption(EntryPassword password, Guid connectionID)
        {
            var connection = FindConnectionFromId(connectionID);

            if (connection == null)
            {
                LogManager.LogDebug($"HB -> Unable to find connection to check version.  Is it from another vault? {connectionID}");
                return;
            }

            EnsureValidForDecryption(password, connection);
        }

        private static void EnsureValidForDecryption(EntrySensitive sensitive, Guid connectionID)
        {
            var connection = FindConnectionFromId(connectionID);

            if (connection == null)
            {
                LogManager.LogDebug($"HB -> Unable to find connection to check version.  Is it from another vault? {connectionID}");
                return;
            }

            EnsureValidForDecryption(sensitive, connection);
        }

        /// <summary>
        /// A missing attachment key throws HubAttachmentDecryptionException.
        /// </summary>
        private static void EnsureValidForDecryption(AttachmentPassword password, AttachmentItem attachment)
        {
            if (string.IsNullOrEmpty(password.PasswordKey))
            {
                throw new HubAttachmentDecryptionException(attachment, MsgResources.PotentiallyCorruptedConnection);
            }
        }

        private static void EnsureValidForDecryption(EntryPassword password, Connection connection)
        {
            EnsureValidForDecryption(password.PasswordKey, connection);
        }

        private static void EnsureValidForDecryption(EntrySensitive sensitive, Connection connection)
        {
            EnsureValidForDecryption(sensitive.SensitiveKey, connection);
        }

        /// <summary>
        /// A null or empty key throws HubConnectionDecryptionException for the connection.
        /// </summary>
        private static void EnsureValidForDecryption(string key, Connection connection)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new HubConnectionDecryptionException(connection, MsgResources.PotentiallyCorruptedConnection);
            }
        }

        /// <summary>
        /// Shared connections are searched first and private ones second; null when neither has the
        /// ID.
        /// </summary>
        private static Connection FindConnectionFromId(Guid connectionID)
        {
            var connection = ConnectionManager.Connections.FirstOrDefault(c => c.ID.Equals(connectionID));

            if (connection == null)
            {
                connection = PrivateConnectionManager.Connections.FirstOrDefault(c => c.ID.Equals(connectionID));
            }

            return connection;
        }

        /// <summary>
        /// Uses the child's first group.
        /// </summary>
        private static Guid? FindParentConnectionId(Connection[] connections, Connection child)
        {
            return FindParentConnectionId(connections, child.Groups.First(), child.ConnectionType == ConnectionType.PatternFolderConnection);
        }

        /// <summary>
        /// An entry's parent is the folder whose first group equals the entry's group. A folder's
        /// own group includes its name, so for a folder the group returned by
        /// GroupConnectionTypeManager.GetParentGroup is matched instead. An empty group means the
        /// top level. For example, an entry in A\B matches the folder whose group is A\B.
        /// </summary>
        private static Guid? FindParentConnectionId(Connection[] connections, string group, bool isFolder)
        {
            if (string.IsNullOrEmpty(group))
            {
                return null;
            }

            var parentGroup = group;

            if (isFolder)
            {
                parentGroup = GroupConnectionTypeManager.GetParentGroup(group);
            }
            
            return connections.FirstOrDefault(c => c.Groups.First().Equals(parentGroup) && c.ConnectionType == ConnectionType.PatternFolderConnection)?.ID;
        }

        /// <summary>
        /// Throws an ApiException with status 401 when no client is registered, as before any
        /// connect or after LogOff.
        /// </summary>
        private static HubClient GetClient(Guid dataSourceId)
        {
            if (!hubClients.Contains(dataSourceId))
            {
                throw new ApiException("Unauthorized.", 401, string.Empty, null, null);
            }

            return hubClients.Get(dataSourceId);
        }

        /// <summary>
        /// Finds the engine by data source ID, or else through a data source whose private vault
        /// data source has that ID. Returns null when none matches or when the data source's
        /// repository differs from repositoryID.
        /// </summary>
        private static ConnectionEngine GetConnectionEngine(Guid dataSourceID, Guid repositoryID)
        {
            var dataSource = DataSourceManager.DataSources.FirstOrDefault(d => d.ID == dataSourceID);

            if (dataSource == null)
            {
                dataSource = DataSourceManager.DataSources.FirstOrDefault(d => d.PrivateVaultDataSource?.ID == dataSourceID);

                if (dataSource == null)
                {
                    return null;
                }

                dataSource = dataSource.PrivateVaultDataSource;
            }

            if (!repositoryID.ToString().Equals(dataSource.RepositoryID))
            {
                LogManager.LogDebug($"HB -> Desynchronized repository ID from connections. {repositoryID} vs {dataSource.RepositoryID}");
                return null;
            }

            return dataSource.Engine;
        }

        /// <summary>
        /// Null on a cache miss, so callers can tell an empty cached list from no cached list.
        /// </summary>
        private static List<BaseConnectionOverride> GetConnectionOverrides(Guid dataSourceID)
        {
            if (!userConnectionOverrideCache.Contains(dataSourceID))
            {
                return null;
            }
            else
            {
                return userConnectionOverrideCache.Get(dataSourceID);
            }
        }

        /// <summary>
        /// Checks the cache first; otherwise fetches, validates and caches the key. A 404 is logged
        /// and answered with an uncached record whose key is null, which callers pass on as empty
        /// key text.
        /// </summary>
        private static EntryPassword GetConnectionPasswordInformation(Guid dataSourceId, Guid repositoryID, Guid connectionID)
        {
            if (passwordKeys.Contains(dataSourceId, repositoryID, connectionID))
            {
                return passwordKeys.Get(dataSourceId, repositoryID, connectionID);
            }

            try
            {
                var info = GetClient(dataSourceId).GetEntryPasswordKey(repositoryID, connectionID);
                // Throws for an empty key on a loaded connection, before anything is cached.
                EnsureValidForDecryption(info, connectionID);
                passwordKeys.Set(dataSourceId, repositoryID, connectionID, info);
                return info;
            }
            catch (ApiException ex) when (ex.IsNotFound())
            {
                LogManager.LogError($"Password key not found for entry {connectionID} in vault {repositoryID}.");
                return new EntryPassword
                {
                    PasswordKey = null,
                    Version = 0
                };
            }
        }

        /// <summary>
        /// Sensitive counterpart of GetConnectionPasswordInformation, with the same caching and 404
        /// handling.
        /// </summary>
        private static EntrySensitive GetConnectionSensitiveInformation(Guid dataSourceId, Guid repositoryID, Guid connectionID)
        {
            if (sensitiveKeys.Contains(dataSourceId, repositoryID, connectionID))
            {
                return sensitiveKeys.Get(dataSourceId, repositoryID, connectionID);
            }

            try
            {
                var info = GetClient(dataSourceId).GetEntrySensitiveKey(repositoryID, connectionID);
                EnsureValidForDecryption(info, connectionID);
                sensitiveKeys.Set(dataSourceId, repositoryID, connectionID, info);
                return info;
            }
            catch (ApiException ex) when (ex.IsNotFound())
            {
                LogManager.LogError($"Sensitive key not found for entry {connectionID} in vault {repositoryID}.");
                return new EntrySensitive
                {
                    SensitiveKey = null,
                    Version = 0
                };
            }
        }

        /// <summary>
        /// A copy of the engine's connections, or an empty list when no engine matches. Callers can
        /// add to it without touching the engine.
        /// </summary>
        private static List<Connection> GetCurrentConnections(Guid dataSourceID, Guid repositoryID)
        {
            var engine = GetConnectionEngine(dataSourceID, repositoryID);

            if (engine != null)
            {
                return engine.Connections.ToList();
            }

            return new List<Connection>();
        }

        /// <summary>
        /// Loads the current user once per data source. Null licenses become an empty list so
        /// GetCurrentUser can project them.
        /// </summary>
        private static AuthenticatedUser GetCurrentUserFromCache(Guid dataSourceId)
        {
            if (usersCache.Contains(dataSourceId))
            {
                return usersCache.Get(dataSourceId);
            }

            var user = GetClient(dataSourceId).GetCurrentUser();

            if (user.ProductLicenses == null)
            {
                user.ProductLicenses = new List<ProductLicense>();
            }

            usersCache.Set(dataSourceId, user);
            return user;
        }

        /// <summary>
        /// Indexes named folders by their first group; a later folder with the same path replaces
        /// an earlier one.
        /// </summary>
        private static Dictionary<string, Connection> GetFoldersByPath(Dictionary<Guid, Connection> connections)
        {
            var folders = new Dictionary<string, Connection>();

            foreach (var connection in connections.Values)
            {
                if (connection.ConnectionType != ConnectionType.PatternFolderConnection || string.IsNullOrEmpty(connection.Name))
                {
                    continue;
                }

                var key = connection.Groups.First();
                folders[key] = connection;
            }

            return folders;
        }

        private static byte[] GetHubKey(Guid dataSourceId)
        {
            if (!hubKeys.Contains(dataSourceId))
            {
                return null;
            }

            return hubKeys.Get(dataSourceId);
        }

        /// <summary>
        /// Fetches states from the server and copies them into the shared snapshot along with the
        /// current time.
        /// </summary>
        private static TransactionStates GetTransactionStates(Guid dataSourceId)
        {
            var transactionStates = GetClient(dataSourceId).GetTransactionStates();

            timestampTransactionStates.System = transactionStates.System;
            timestampTransactionStates.Vaults = transactionStates.Vaults;
            timestampTransactionStates.UpdatedOn = DateTime.Now;

            return transactionStates;
        }

        private static Dictionary<Guid, UserHistory> GetUserHistory(Guid dataSourceId)
        {
            if (!userHistoryCache.Contains(dataSourceId))
            {
                var histories = GetClient(dataSourceId).GetUsersHistory();

                userHistoryCache.Set(dataSourceId, 
                    histories.ToDictionary(u => u.Id));
            }

            return userHistoryCache.Get(dataSourceId);
        }

        /// <summary>
        /// Users allowed offline get entries from the offline endpoint. Others get them from the
        /// regular endpoint, with null as its second argument.
        /// </summary>
        private static ICollection<Entry> GetVaultEntries(HubClient hubClient, AuthenticatedUser user,
            Guid repositoryID, Guid dataSourceVersion, long vaultVersion)
        {
            if (user.CanAccessOffline)
            {
                return hubClient.GetOfflineVaultEntries(repositoryID, vaultVersion, dataSourceVersion);
            }

            return hubClient.GetEntries(repositoryID, null, vaultVersion, dataSourceVersion);
        }

        /// <summary>
        /// 0.0 when no version was recorded.
        /// </summary>
        private static Version GetVersion(Guid dataSourceId)
        {
            return !hubVersions.Contains(dataSourceId) ? new Version() : hubVersions.Get(dataSourceId);
        }

        /// <summary>
        /// Turns pre-login failures into messages. A 403 body is parsed case-insensitively as a
        /// ForbidResultReason and mapped to a specific message. Other 403 reasons, and statuses
        /// other than 500, show details with the status, body and stack.
        /// </summary>
        private static void HandlePreLoginException(ApiException e)
        {
            switch (e.StatusCode)
            {
                case 403:
                    Enum.TryParse(e.Response, true, out ForbidResultReason reason);
                    switch (reason)
                    {
                        case ForbidResultReason.Invitation:
                            UIManager.ShowErrorMessage(UIResources.lbl2FARequiredMessage);
                            break;
                        case ForbidResultReason.Disabled:
                            UIManager.ShowErrorMessage(MsgResources.UserIsDisabledPleaseContactYourAdministratorToEnableYourAccount);
                            break;
                        case ForbidResultReason.Invalid:
                            UIManager.ShowErrorMessage(MsgResources.InvitationStateInvalidPleaseContactYourAdministratorToRequestAnInvitation);
                            break;
                        case ForbidResultReason.KeyNotFound:
                            UIManager.ShowErrorMessage(MsgResources.YouMustDoTheInitialSetupViaTheWeb);
                            break;
                        case ForbidResultReason.IpAddressInvalid:
                            UIManager.ShowErrorMessage(MsgResources.YourIPAddressIsNotAllowed);
                            break;
                        default:
                            UIManager.ShowErrorDetailMessage(MsgResources.AccessDenied, new[]
                            {
                                "Status: 403",
                                "Response: " + e.Response,
                                "Stack:",
                                e.StackTrace
                            });
                            break;
                    }

                    break;
                case 500:
                    UIManager.ShowErrorMessage(MsgResources.UnknownError);
                    break;
                default:

                    UIManager.ShowErrorDetailMessage(MsgResources.UnknownError, new[]
                    {
                        $"Status: {e.StatusCode}",
                        "Response: " + e.Response,
                        "Stack:",
                        e.StackTrace
                    });
                    break;
            }
        }

        /// <summary>
        /// Converts V1 data to V2 in one batch. For each connection that is editable, not yet V2
        /// and not a template, missing folders along each path are created and extra paths become
        /// shortcuts. The connection is then re-entered as V2, with its parent resolved from its
        /// first path.
        /// </summary>
        private static void MigrateEntries(Guid dataSourceID, Guid repositoryID,
            Dictionary<Guid, Connection> connections, Dictionary<Guid, Entry> entries)
        {
            UIManager.ShowWaitProgress(MsgResources.Migrating);

            var client = GetClient(dataSourceID);
            var migrateRequest = new MigrateRequest
            {
                EntriesToMigrate = new List<Entry>(),
                VaultId = repositoryID
            };

            var foldersByPath = GetFoldersByPath(connections);

            // Iterates a copy, because new folders are added to connections during the loop.
            foreach (var connection in connections.Values.ToArray())
            {
                if (connection.SharedTemplate)
                {
                    continue;
                }

                if (entries.ContainsKey(connection.ID)
                    && entries[connection.ID].Metadata.VaultVersion > VaultVersion.V1)
                {
                    continue;
                }

                // Connections without edit access are skipped.
                if (!SecurityRoleManager.HasAccess(connection, SecurityRoleRight.Edit))
                {
                    continue;
                }

                var rawConnectionGroup = connection.Group.Split(';').ToList();

                // The root has no path, so only its own entry is migrated.
                if (connection.ConnectionType != ConnectionType.VirtualConnectionUI)
                {
                    for (int i = 0; i < rawConnectionGroup.Count; i++)
                    {
                        var group = rawConnectionGroup[i];
                        if (string.IsNullOrEmpty(group))
                        {
                            continue;
                        }

                        var partial = String.Empty;

                        // Takes hierarchy as a list and generates entries as folders for each node.
                        foreach (var part in group.Split('\\'))
                        {
                            // For example, A\B\C yields the partial paths A, A\B and A\B\C, each
                            // becoming a folder unless one already exists.
                            partial += partial.Length == 0 ? part : "\\" + part;

                            // Reuse folder when present.
                            if (foldersByPath.ContainsKey(partial))
                            {
                                continue;
                            }

                            // Generate folder.
                            var folder = ConnectionManager.CreateGroupConnection(partial);
                            connections.Add(folder.ID, folder);
                            foldersByPath.Add(partial, folder);

                            // The new folder is sent without sensitive values. Its parent is found
                            // among the connections, including folders created just before it.
                            var folderEntry = ConvertConnectionToEntry(dataSourceID, repositoryID, folder, true, connections.Values.ToArray());
                            migrateRequest.EntriesToMigrate.Add(folderEntry);
                        }

                        // Add shortcut for multi occurence.
                        if (i > 0)
                        {
                            // Path is the entry folder parent.
                            var shortcut = CreateShortcut(connections.Values.ToList(), connection, group);
                            migrateRequest.EntriesToMigrate.Add(shortcut);
                        }
                    }
                }

                var allConnections = connections.Values.ToArray();
                var entry = ConvertConnectionToEntry(dataSourceID, repositoryID, connection, true, allConnections);
                // Version, type and parent are set explicitly on the converted entry, with the
                // parent taken from the first raw path.
                entry.Metadata.VaultVersion = VaultVersion.V2;
                entry.Metadata.Type = connection.ConnectionType == ConnectionType.PatternFolderConnection ? EntryType.Folder : EntryType.Entry;
                entry.Metadata.ConnectionType = (int)connection.ConnectionType;
                entry.Metadata.ParentId = FindParentConnectionId(allConnections, rawConnectionGroup.FirstOrDefault() ?? String.Empty,
                    entry.Metadata.Type == EntryType.Folder);
                migrateRequest.EntriesToMigrate.Add(entry);
            }

            var result = client.MigrateManyEntries(migrateRequest);

            // Rejected entries are counted in a warning, and each is logged by name and ID.
            if (result.Rejected.Count > 0)
            {
                UIManager.ShowWarningMessage(string.Format(MsgResources.UnableToMigrateXEntries, result.Rejected.Count));
                foreach (var entry in result.Rejected)
                {
                    LogManager.LogSilentError($"Unable to migrate entry '{entry.Metadata.Name} ({entry.Id})'.");
                }
            }

            // The cached vault still holds the version from before the migration, so it is
            // dropped.
            vaultsCache.Remove(dataSourceID, repositoryID);
            UIManager.HideWaitProgress();
        }

        /// <summary>
        /// PUTs the converted entry, copies name and group onto the engine's existing instance, and
        /// marks the engine list dirty. Returns true when the server's audit shows equal created
        /// and modified dates.
        /// </summary>
        private static bool SaveConnectionAsEntry(Guid dataSourceID, Guid repositoryID, Connection toSave, Connection[] currentConnections)
        {
            var entry = ConvertConnectionToEntry(dataSourceID, repositoryID, toSave, false, currentConnections);
            var hubEntry = GetClient(dataSourceID).PutEntry(repositoryID, toSave.ID, entry);

            // Reflect changes as current imported entry using same instance than Engine (do not recalculate/make new instance).
            var existingConnection = currentConnections.FirstOrDefault(c => c.ID.Equals(toSave.ID));

            if (existingConnection != null)
            {
                existingConnection.Name = toSave.Name;
                existingConnection.Group = toSave.Group;

                GetConnectionEngine(dataSourceID, repositoryID)?.InternalConnectionList.MarkAsDirty();
            }

            return hubEntry.Audit.CreatedDate.Equals(hubEntry.Audit.ModifiedDate);
        }

        private static void SetClient(Guid dataSourceId, HubClient hubClient)
        {
            hubClients.Set(dataSourceId, hubClient);
        }

        private static void SetHubKey(Guid dataSourceId, byte[] hubKey)
        {
            hubKeys.Set(dataSourceId, hubKey);
        }

        /// <summary>
        /// Only the system part changes; vault states are kept.
        /// </summary>
        private static void SetSystemTransactionState(Guid dataSourceID, TransactionStates states)
        {
            var old = GetCachedTransactionStates(dataSourceID);
            old.System = states.System;
        }

        private static void SetUserConnectionOverride(Guid dataSourceID, List<BaseConnectionOverride> overrides)
        {
            userConnectionOverrideCache.Set(dataSourceID, overrides);
        }

        /// <summary>
        /// Copies this one vault's state only when the new states include it, leaving other vaults
        /// unchanged.
        /// </summary>
        private static void SetVaultTransactionState(Guid dataSourceID, Guid repositoryID, TransactionStates newStates)
        {
            var transactionStates = GetCachedTransactionStates(dataSourceID);

            if (!newStates.Vaults.ContainsKey(repositoryID.ToString()))
            {
                return;
            }

            transactionStates.Vaults[repositoryID.ToString()] = newStates.Vaults[repositoryID.ToString()];
        }

        private static void SetVersion(Guid dataSourceId, Version version)
        {
            hubVersions.Set(dataSourceId, version);
        }

        private static bool TryGetHubOfflinePrivateKeyBytes(EncryptionContext encryptionContext, out byte[] passwordBytes)
        {

            var result = UIService.ShowHubOfflinePassword(encryptionContext);

            if (result.Canceled)
            {
                passwordBytes = null;
                return false;
            }

            passwordBytes = result.PrivateKeyBytes;

            return true;
        }

        #endregion
    }
}
