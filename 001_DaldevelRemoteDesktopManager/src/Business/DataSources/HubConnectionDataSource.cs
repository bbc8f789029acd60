using System;
using System.Linq;
using System.Net.Http;
using System.Xml.Serialization;
using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A vault of a Hub, the end-to-end encrypted vault service: the user signs in through the
    /// Hub's sign-in service, the hub key is opened with the account's private key, and entries
    /// are read and saved through <see cref="DaldevelHubDataSourceManager"/>, keyed by
    /// <see cref="BaseConnectionDataSource.ID"/>. The user's private vault opens beside it as a
    /// <see cref="HubPrivateConnectionDataSource"/>.
    /// </summary>
    [Serializable]
    public class HubConnectionDataSource : BaseConnectionDataSource, IHubApiExceptionHandler
    {
        private HubWebAuthentication webAuthentication;

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.Roaming;

        public override DataSourceType DataSourceType => DataSourceType.Hub;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.PersonalTeam;

        public override bool ForceSecureFieldsWhenAvailable => true;

        public override bool IsAdvancedDataSource => true;

        public override bool IsCustomOffline => true;

        public override bool IsDataSourceSettingsSupported => false;

        /// <summary>
        /// Signed in while the hub key and a client are kept for this data source.
        /// </summary>
        public override bool IsLogged => DaldevelHubDataSourceManager.HasHubKey(this.ID) && DaldevelHubDataSourceManager.HasClient(this.ID);

        public override bool MustResolveSensitiveProperties => true;

        public override bool SupportLogOff => true;

        public override bool SupportOfflineMode => true;

        /// <summary>
        /// The system state the entries were last read at, as a Guid.
        /// </summary>
        [XmlIgnore]
        public Guid ConnectionCacheIDAsGuid => this.ConnectionCacheID.ToGuid();

        /// <summary>
        /// The tick of the vault the entries were last read at.
        /// </summary>
        [XmlIgnore]
        public long ConnectionCacheVersionAsLong => BitConverter.ToInt64(this.ConnectionCacheVersion, 0);

        /// <summary>
        /// The address of the Hub.
        /// </summary>
        public string HubHost { get; set; }

        /// <summary>
        /// What the Hub told at the last sign-in (the user and the hub key encrypted to the
        /// account), JSON, to open the hub key offline.
        /// </summary>
        public string HubContextJson { get; set; }

        /// <summary>
        /// The Hub signs in through the production sign-in service, else the test one.
        /// </summary>
        public bool IsProd { get; set; } = true;

        /// <summary>
        /// The account's private key encrypted with the key of this device, as the sign-in service
        /// gave it at the last sign-in, JSON.
        /// </summary>
        public string LucidEncryptionContextJson { get; set; }

        /// <summary>
        /// The account that signs in.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The private vault of the user, as of the last sign-in.
        /// </summary>
        public Guid UserVaultId { get; set; }

        [XmlIgnore]
        public HubWebAuthentication WebAuthentication => this.webAuthentication ??= new HubWebAuthentication(this);

        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            if (dataSource is HubConnectionDataSource hub)
            {
                hub.HubHost = this.HubHost;
                hub.IsProd = this.IsProd;
                hub.UserName = this.UserName;
            }
        }

        /// <summary>
        /// Forgets the sign-in: the refresh token and what was kept to open the vault offline.
        /// </summary>
        public override void ClearCredentials()
        {
            this.WebAuthentication.Logoff();
            this.HubContextJson = null;
            this.LucidEncryptionContextJson = null;
        }

        /// <summary>
        /// Opens the user's private vault beside this data source; it becomes the private vault of
        /// the program when this data source is the current one.
        /// </summary>
        public void CreatePrivateVaultDataSource()
        {
            var privateVault = new HubPrivateConnectionDataSource(this) { Name = UIResources.gbPrivateVault };
            this.PrivateVaultDataSource = privateVault;

            if (ReferenceEquals(DataSourceService.DataSource, this))
            {
                PrivateConnectionManager.PrivateDataSource = privateVault;
            }
        }

        public override bool DeleteConnection(Connection connection)
        {
            try
            {
                return !connection.SharedTemplate
                    ? DaldevelHubDataSourceManager.DeleteConnection(this.ID, this.RepositoryID.ToGuid(), connection.ID)
                    : DaldevelHubDataSourceManager.DeleteTemplate(this.ID, connection.ID);
            }
            catch (ApiException e)
            {
                this.HandleApiException(e);
                return false;
            }
        }

        public override string GetConnectionCacheID() => this.connectionCacheId;

        /// <summary>
        /// The entries of the vault opened (signing in first when needed); the shared templates
        /// are read with them but kept out. Null when the Hub refused.
        /// </summary>
        public override Connection[] GetConnections()
        {
            if (!this.IsLogged)
            {
                this.Login();
            }

            try
            {
                var repositoryID = this.RepositoryID.ToGuid();
                var connections = DaldevelHubDataSourceManager.GetConnections(this.ID, repositoryID, this.ConnectionCacheIDAsGuid, this.ConnectionCacheVersionAsLong);

                var states = DaldevelHubDataSourceManager.GetCachedTransactionStates(this.ID);
                this.ConnectionCacheID = states.System.Id.ToString();
                var tick = states.Vaults.TryGetValue(repositoryID.ToString(), out var state) ? state.Tick : 1;
                this.ConnectionCacheVersion = BitConverter.GetBytes(tick > 0 ? tick : 1);

                this.Engine.Reset(true, true, true);
                this.Engine.User = DaldevelHubDataSourceManager.GetCurrentUser(this.ID);
                OfflineManager.Reset(this);

                return connections.Where(c => !c.SharedTemplate).ToArray();
            }
            catch (ApiException e)
            {
                this.HandleApiException(e);
                return null;
            }
        }

        /// <summary>
        /// A call the Hub refused: without a session (401) the user signs in again; otherwise the
        /// user is told.
        /// </summary>
        public void HandleApiException(ApiException e)
        {
            if (e.StatusCode == 401)
            {
                this.Logoff(false);
                this.Login();
                return;
            }

            UIManager.ShowErrorDetailMessage(e.StatusCode == 403 ? MsgResources.AccessDenied : MsgResources.UnknownError, new[]
            {
                $"Status: {e.StatusCode}",
                "Response: " + e.Response,
            });
        }

        public override bool HasSecurityChanged() => this.HasSecurityChanged(this.ID, this.ConnectionCacheIDAsGuid);

        /// <summary>
        /// Users or vaults changed on the Hub since the system state <paramref name="systemVersionId"/>.
        /// </summary>
        public bool HasSecurityChanged(Guid dataSourceID, Guid systemVersionId)
        {
            try
            {
                return DaldevelHubDataSourceManager.HasSystemChanged(dataSourceID, systemVersionId);
            }
            catch (ApiException e)
            {
                this.HandleApiException(e);
                return false;
            }
        }

        public override bool HasSessionChanged() => this.HasSessionChanged(this.ID, this.RepositoryID.ToGuid(), this.ConnectionCacheVersion);

        /// <summary>
        /// The vault changed since its tick was <paramref name="version"/> (8 bytes).
        /// </summary>
        public bool HasSessionChanged(Guid dataSourceID, Guid repositoryID, byte[] version)
        {
            try
            {
                return DaldevelHubDataSourceManager.HasVaultChanged(dataSourceID, repositoryID, BitConverter.ToInt64(version, 0));
            }
            catch (ApiException e)
            {
                this.HandleApiException(e);
                return false;
            }
        }

        /// <summary>
        /// Signs in (see <see cref="HubWebAuthentication.Login"/>), then opens the user's default
        /// vault unless one is chosen, keeps the vaults for offline use and opens the private vault.
        /// A cancelled sign-in throws <see cref="UserCancelConnectionException"/>.
        /// </summary>
        public override void Login()
        {
            if (this.IsLogged)
            {
                return;
            }

            try
            {
                this.WebAuthentication.Login(this.GetServerConfiguration());

                if (!this.IsLogged)
                {
                    return;
                }

                this.UserVaultId = DaldevelHubDataSourceManager.GetAuthenticatedUser(this.ID).VaultId;
                var repositories = DaldevelHubDataSourceManager.GetActiveSharedVaults(this.ID);
                this.Repository = repositories.FirstOrDefault(r => r.ID == this.RepositoryID.ToGuid()) ?? DaldevelHubDataSourceManager.GetDefaultRepository(this.ID);
                this.RepositoryID = this.Repository?.ID.ToString();
                this.OfflineEngine.SetOfflineRepositories(repositories);
            }
            catch (ApiException e)
            {
                UIManager.ShowErrorDetailMessage(MsgResources.ConnectionFailed, new[]
                {
                    $"Status: {e.StatusCode}",
                    "Response: " + e.Response,
                });
                return;
            }

            this.CreatePrivateVaultDataSource();
        }

        /// <summary>
        /// Leaves the Hub: forgets the session of this data source and of its private vault, and
        /// with <paramref name="resetCredentials"/> the refresh token too.
        /// </summary>
        public override void Logoff(bool resetCredentials = true)
        {
            DaldevelHubDataSourceManager.LogOff(this.ID);

            if (this.UserVaultId != Guid.Empty)
            {
                DaldevelHubDataSourceManager.LogOff(this.UserVaultId);
            }

            if (resetCredentials)
            {
                this.WebAuthentication.Logoff();
            }

            if (this.PrivateVaultDataSource != null && ReferenceEquals(PrivateConnectionManager.PrivateDataSource, this.PrivateVaultDataSource))
            {
                PrivateConnectionManager.PrivateDataSource = null;
            }

            this.PrivateVaultDataSource = null;
            this.Engine.Logoff();
            base.Logoff(resetCredentials);
        }

        public override string ResolvePassword(string password)
            => this.Resolve(() => DaldevelHubDataSourceManager.ResolvePassword(this.ID, password), password);

        public override void ResolvePasswords(Connection connection)
            => this.Resolve(() => DaldevelHubDataSourceManager.ResolvePasswords(this.ID, connection));

        public override void ResolvePasswords(Connection connection, AttachmentItem attachmentItem)
            => this.Resolve(() => DaldevelHubDataSourceManager.ResolvePasswords(this.ID, connection, attachmentItem));

        public override string ResolveSensitive(string sensitiveValue)
            => this.Resolve(() => DaldevelHubDataSourceManager.ResolveSensitive(this.ID, sensitiveValue), sensitiveValue);

        public override string ResolveSensitiveOrPassword(string value)
            => this.Resolve(() => DaldevelHubDataSourceManager.ResolveSensitiveOrPassword(this.ID, value), value);

        public override string ResolveSensitiveOrPassword(Connection connection, string value)
            => this.Resolve(() => DaldevelHubDataSourceManager.ResolveSensitiveOrPassword(this.ID, connection, value), value);

        /// <summary>
        /// The password of an earlier version of the entry, opened with the key of that version.
        /// </summary>
        public override string ResolveSensitiveOrPassword(Connection connection, PasswordHistory passwordHistory)
            => this.Resolve(() => DaldevelHubDataSourceManager.ResolveSensitiveOrPassword(this.ID, connection, passwordHistory.Password, int.Parse(passwordHistory.ItemID)), passwordHistory.Password);

        public override void ResolveSensitives(Connection connection)
            => this.Resolve(() => DaldevelHubDataSourceManager.ResolveSensitives(this.ID, connection));

        /// <summary>
        /// Saves the entry in the vault opened, or a shared template among the templates; true
        /// when it was new. False when the Hub refused.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            try
            {
                return connection.SharedTemplate
                    ? DaldevelHubDataSourceManager.SaveTemplate(this.ID, connection)
                    : DaldevelHubDataSourceManager.SaveConnection(this.ID, this.RepositoryID.ToGuid(), connection);
            }
            catch (ApiException e)
            {
                this.HandleApiException(e);
                return false;
            }
        }

        protected override AttachmentSubDataSource CreateAttachmentSubDataSource() => new HubAttachmentSubDataSource();

        protected override ConnectionOverrideSubDataSource CreateConnectionOverrideSubDataSource() => new HubConnectionOverrideSubDataSource();

        protected override HandbookSubDataSource CreateHandbookSubDataSource() => new HubHandbookSubDataSource();

        protected override LogSubDataSource CreateLogSubDataSource() => new HubLogSubDataSource();

        protected override MRUSubDataSource CreateMRUSubDataSource() => new HubMRUSubDataSource();

        protected override OfflineSubDataSource CreateOfflineSubDataSource() => new HubOfflineSubDataSource();

        protected override PasswordHistorySubDataSource CreatePasswordHistorySubDataSource() => new HubPasswordHistorySubDataSource();

        protected override SecuritySubDataSource CreateSecuritySubDataSource() => new HubSecuritySubDataSource();

        protected override StateSubDataSource CreateStateSubDataSource() => new HubStateSubDataSource();

        /// <summary>
        /// How the Hub wants its users to sign in: asked without a session before the first
        /// sign-in (the call needs none), through the session after.
        /// </summary>
        private ServerConfiguration GetServerConfiguration()
            => DaldevelHubDataSourceManager.HasClient(this.ID)
                ? DaldevelHubDataSourceManager.GetServerConfiguration(this.ID)
                : new HubClient(this.HubHost, new HttpClient()).GetServerConfiguration();

        private void Resolve(Action resolve)
        {
            try
            {
                resolve();
            }
            catch (ApiException e)
            {
                this.HandleApiException(e);
            }
        }

        private string Resolve(Func<string> resolve, string value)
        {
            try
            {
                return resolve();
            }
            catch (ApiException e)
            {
                this.HandleApiException(e);
                return value;
            }
        }
    }
}
