// Stand-in for the team server's web API client (Daldevel.Server): answers from the local server store, keyed by the data source's Server setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Server.Managers.Pam.Enums;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.Models;
using Daldevel.Server.Pam.Dto;
using Daldevel.Utils;
using BrokeringTreeItem = Daldevel.Server.ApiWrapper.Models.Pam.Dto.BrokeringTreeItem;
using EntryNextActionValue = Daldevel.Server.EntryNextAction.EntryNextAction;
using StoreData = Daldevel.Server.ApiWrapper.LocalServerStore.StoreData;
using StoredUser = Daldevel.Server.ApiWrapper.LocalServerStore.StoredUser;

namespace Daldevel.Server.ApiWrapper
{
    /// <summary>
    /// The client of a team server. Here the server is the local one of <see cref="LocalServerStore"/>
    /// for the address in the data source's Server setting; every call but the server information
    /// needs a session opened by <see cref="DVLSOauthConnector"/> or <see cref="Login"/>.
    /// </summary>
    public partial class RDMSWebApiClient
    {
        /// <summary>
        /// Every call reads the session token from the cached web client, opens a fresh
        /// LocalServerStore for the data source's Server setting, and passes its StoreData to a
        /// lambda through Read or Write, along with the session user that FindSessionUser resolves;
        /// that resolution throws when the token is unknown, or when the session still waits for a
        /// second factor and the call is not a sign-in call. Changes to entries stamp them with the
        /// incremented data.Version, and several changes give data.CacheID a new value, so a
        /// client's saved cache mark and version stop matching in GetData. Objects are returned as
        /// JSON clones, so callers do not hold the stored instances.
        /// </summary>
        private const string InvalidSession = "Invalid session provided!!!";

        private static readonly JsonSerializerOptions CloneOptions = new JsonSerializerOptions { IncludeFields = true };

        private DVLSWebClient webClient;

        public ClientCertificateAuthentication ClientCertificateAuthentication { get; set; }

        public string ClientCertificateThumbprint { get; set; }

        public BaseConnectionDataSource DataSource { get; set; }

        public bool IsDVLSCredentialMode { get; set; }

        public int Timeout { get; set; }

        public bool UserCanceled { get; set; }

        private string Server => (this.DataSource as RDMSConnectionDataSource)?.Server;

        public void ApproveAccessRequest(Guid id, string message, string authorizedUsername, DateTime? expirationDate)
        {
            this.ChangeAccessRequest(id, true, (request, user) =>
            {
                request.Status = AccessRequestStatus.Approved;
                request.ResponseMessage = message;
                request.AuthorizedBy = string.IsNullOrEmpty(authorizedUsername) ? user.Name : authorizedUsername;
                request.ExpirationDate = expirationDate;
                request.LockedBy = null;
            });
        }

        public bool CheckInPamCredential(Guid pamCredentialID)
        {
            return this.Write((data, user) =>
            {
                var checkout = data.PamCheckouts.FirstOrDefault(c => c.CredentialID == pamCredentialID && c.UserName == user.Name && c.Status == CheckoutStatus.InUse);

                if (checkout == null)
                {
                    return false;
                }

                checkout.Status = CheckoutStatus.CheckedIn;
                checkout.CheckInDate = DateTime.UtcNow;
                return true;
            });
        }

        /// <summary>
        /// Asks to check out a credential; an administrator's own checkout is active at once,
        /// another user's waits for an administrator.
        /// </summary>
        public PamCheckout CheckoutPamCredential(PamCheckout checkout)
        {
            return this.Write((data, user) =>
            {
                if (data.PamCredentials.All(c => c.ID != checkout.CredentialID))
                {
                    throw new KeyNotFoundException("No such privileged credential.");
                }

                checkout.ID = Guid.NewGuid();
                checkout.UserName = user.Name;
                checkout.RequestDate = DateTime.UtcNow;
                checkout.Status = user.IsAdministrator ? CheckoutStatus.InUse : CheckoutStatus.PendingApproval;
                checkout.ApprovedBy = user.IsAdministrator ? user.Name : null;
                checkout.ApprovalDate = user.IsAdministrator ? checkout.RequestDate : (DateTime?)null;
                data.PamCheckouts.Add(checkout);
                return Clone(checkout);
            });
        }

        public string CreatePasswordTemplate(PasswordConfiguration passwordConfiguration)
        {
            return this.Write((data, user) =>
            {
                RequireAdministrator(user);
                var template = Clone(passwordConfiguration);
                template.ID = Guid.NewGuid().ToString();
                data.PasswordTemplates.Add(template);
                return template.ID;
            });
        }

        public bool DeleteConnection(Connection connection)
        {
            return this.Write((data, user) =>
            {
                var entry = data.Entries.FirstOrDefault(e => e.Info.ID == connection.ID && !e.Removed && CanSee(user, e));

                if (entry == null)
                {
                    return false;
                }

                entry.Removed = true;
                entry.Info.Data = null;
                entry.Info.IntelligentCacheAction = IntelligentCacheAction.Remove;
                entry.Version = ++data.Version;
                return true;
            });
        }

        public bool DeleteDataSourceSettingHistory(int historyId)
        {
            return this.Write((data, user) =>
            {
                RequireAdministrator(user);
                return data.SettingsHistory.RemoveAll(h => h.ID == historyId) > 0;
            });
        }

        public void DeletePasswordConfiguration(PasswordConfiguration template)
        {
            this.Write((data, user) =>
            {
                RequireAdministrator(user);
                return data.PasswordTemplates.RemoveAll(t => t.ID == template.ID);
            });
        }

        public void DenyAccessRequest(Guid id, string message, string authorizedUserName)
        {
            this.ChangeAccessRequest(id, true, (request, user) =>
            {
                request.Status = AccessRequestStatus.Denied;
                request.ResponseMessage = message;
                request.AuthorizedBy = string.IsNullOrEmpty(authorizedUserName) ? user.Name : authorizedUserName;
                request.LockedBy = null;
            });
        }

        /// <summary>
        /// The local server records no sessions, so it has no recording to give.
        /// </summary>
        public (byte[] bytes, string filename) DownloadRecording(Guid recordingID)
        {
            this.Read((data, user) => true);
            throw new FileNotFoundException("The server has no recording " + recordingID + ".");
        }

        public AccessRequestEntity GetAccessRequest(Guid id)
            => this.Read((data, user) => data.AccessRequests.Where(r => r.ID == id && CanSee(user, r)).Select(Clone).FirstOrDefault());

        public AccessRequestEntity[] GetAccessRequests()
            => this.Read((data, user) => data.AccessRequests.Where(r => CanSee(user, r)).Select(Clone).ToArray());

        public PamCheckout[] GetActivePendingPamCheckouts()
        {
            return this.Read((data, user) => data.PamCheckouts
                .Where(c => c.Status == CheckoutStatus.InUse || c.Status == CheckoutStatus.PendingApproval)
                .Where(c => user.IsAdministrator || c.UserName == user.Name)
                .Select(Clone)
                .Select(c =>
                {
                    // An administrator approves pending checkouts and may check in those in use.
                    c.CredentialName = data.PamCredentials.FirstOrDefault(p => p.ID == c.CredentialID)?.Name;
                    c.ResolvedPermissions = new PamCheckoutPermissions { CanApproveCheckoutRequest = user.IsAdministrator, CanForceCheckin = user.IsAdministrator };
                    return c;
                })
                .ToArray());
        }

        public TwoFactorEntity GetBaseUserTwoFactorEntity(Guid userInfoId, TwoFactorAuthenticationType twoFactorAuthenticationType)
        {
            return this.Read((data, user) =>
            {
                var target = data.Users.FirstOrDefault(u => u.ID == userInfoId && (user.IsAdministrator || u.ID == user.ID));

                if (target == null || target.TwoFactorType != twoFactorAuthenticationType)
                {
                    return null;
                }

                return new TwoFactorEntity { UserInfoID = target.ID, TwoFactorAuthenticationType = target.TwoFactorType, AccountName = target.TwoFactorAccount };
            }, true);
        }

        public ConnectionCacheValuesEntity GetCacheValues(string repositoryID)
        {
            return this.Read((data, user) =>
            {
                var repository = ToRepositoryID(repositoryID);
                return new ConnectionCacheValuesEntity
                {
                    ConnectionCacheID = data.CacheID.ToString(),
                    IntelligentCacheID = data.CacheID.ToString(),
                    Version = LocalServerStore.ToVersionBytes(data.GetRepositoryVersion(repository)),
                };
            });
        }

        public ConnectionInfoEntity[] GetConnectionsWithMultiVaultFilter(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters)
        {
            var text = searchParameters?.Text ?? string.Empty;

            return this.Read((data, user) => data.Entries
                .Where(e => !e.Removed && CanSee(user, e) && (repositoryIDs == null || repositoryIDs.Contains(e.Info.RepositoryID ?? Guid.Empty)))
                .Where(e => Contains(e.Info.MetaData.Name, text) || Contains(e.Info.MetaData.Group, text))
                .Select(e => Clone(e.Info))
                .ToArray());
        }

        public ConnectionType[] GetConnectionTypes(Guid[] repositoryIDs)
        {
            return this.Read((data, user) => data.Entries
                .Where(e => !e.Removed && CanSee(user, e) && (repositoryIDs == null || repositoryIDs.Contains(e.Info.RepositoryID ?? Guid.Empty)))
                .Select(e => e.Info.MetaData.ConnectionType)
                .Distinct()
                .ToArray());
        }

        public CredentialEntryDetails GetCredentialEntryDetails(Guid connectionId)
        {
            return this.Read((data, user) => data.Entries
                .Where(e => e.Info.ID == connectionId && !e.Removed && CanSee(user, e))
                .Select(e => new CredentialEntryDetails { ID = e.Info.ID, Name = e.Info.MetaData.Name })
                .FirstOrDefault());
        }

        /// <summary>
        /// The credential entries of a vault as a tree of their folders.
        /// </summary>
        public EntrySummary GetCredentialsTree(Guid repositoryId)
        {
            return this.Read((data, user) =>
            {
                var root = new EntrySummary { ID = repositoryId, Name = data.Repositories.FirstOrDefault(r => r.ID == repositoryId)?.Name };

                foreach (var entry in data.Entries.Where(e => !e.Removed && CanSee(user, e) && (e.Info.RepositoryID ?? Guid.Empty) == repositoryId && e.Info.MetaData.ConnectionType == ConnectionType.Credential))
                {
                    var folder = root;

                    foreach (var name in (entry.Info.MetaData.Group ?? string.Empty).Split('\\', StringSplitOptions.RemoveEmptyEntries))
                    {
                        var child = folder.Children.FirstOrDefault(c => c.ID == Guid.Empty && c.Name == name);

                        if (child == null)
                        {
                            child = new EntrySummary { Name = name };
                            folder.Children.Add(child);
                        }

                        folder = child;
                    }

                    folder.Children.Add(new EntrySummary { ID = entry.Info.ID, Name = entry.Info.MetaData.Name });
                }

                return root;
            });
        }

        public UserEntity GetCurrentUser(string password) => this.Read((data, user) => ToUserEntity(data, user));

        /// <summary>
        /// Opens a vault: the settings and, unless the client's cache mark and version are those
        /// of the vault, its entries.
        /// </summary>
        public DataSourceSettingsEntity GetData(string cacheID, byte[] version, string repositoryID)
        {
            return this.Read((data, user) =>
            {
                var repositoryGuid = ToRepositoryID(repositoryID);
                var repository = data.Repositories.FirstOrDefault(r => r.ID == repositoryGuid && LocalServerStore.CanAccess(user, r.ID));

                if (repository == null)
                {
                    throw new UnauthorizedAccessException("The vault " + repositoryID + " does not exist or is not allowed.");
                }

                var repositoryVersion = LocalServerStore.ToVersionBytes(data.GetRepositoryVersion(repository.ID));
                var isCached = string.Equals(cacheID, data.CacheID.ToString(), StringComparison.OrdinalIgnoreCase) && version != null && version.SequenceEqual(repositoryVersion);

                return new DataSourceSettingsEntity
                {
                    Settings = data.Settings ?? NewServerSettings,
                    IncludeConnections = true,
                    ConnectionCacheID = data.CacheID.ToString(),
                    IntelligentCacheID = data.CacheID.ToString(),
                    Version = repositoryVersion,
                    Repository = Clone(repository),
                    RepositoryID = repository.ID.ToString(),
                    IsConnectionCached = isCached,
                    Connections = isCached ? null : data.Entries
                        .Where(e => !e.Removed && (e.Info.RepositoryID ?? Guid.Empty) == repository.ID && CanSee(user, e))
                        .Select(e => Clone(e.Info))
                        .ToArray(),
                };
            });
        }

        /// <summary>
        /// The local server keeps no backup jobs, so no job has runs.
        /// </summary>
        public BackupLogEntity[] GetDatabaseBackupLogs(string backupJobID) => this.Read((data, user) => new BackupLogEntity[0]);

        public DataSourceInfoEntity GetDataSourceInfo()
            => this.Read((data, user) => new DataSourceInfoEntity { LicenseExpiration = data.LicenseExpiration });

        public DataSourcePermissionModel GetDataSourcePermissions()
        {
            return this.Read((data, user) =>
            {
                var model = new DataSourcePermissionModel();
                model.FillFromPermissions(data.Permissions.Select(Clone).ToArray());
                return model;
            });
        }

        public DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories()
        {
            return this.Read((data, user) => data.SettingsHistory
                .OrderByDescending(h => h.ID)
                .Select(h => new DataSourceSettingHistoryEntity { ID = h.ID, ModifiedBy = h.ModifiedBy, ModifiedDate = h.ModifiedDate })
                .ToArray());
        }

        public string GetDataSourceSettingHistoryData(int historyID)
            => this.Read((data, user) => data.SettingsHistory.FirstOrDefault(h => h.ID == historyID)?.Data);

        /// <summary>
        /// The Duo devices the server knows for the user.
        /// </summary>
        public DuoDevice[] GetDuoDevices(string username)
        {
            return this.Read((data, user) => (data.FindUser(username)?.DuoDevices ?? new List<LocalServerStore.StoredDuoDevice>())
                .Select(d => new DuoDevice { Device = d.Device, DisplayName = d.DisplayName, Capabilities = d.Capabilities })
                .ToArray(), true);
        }

        public DataSourceSettings GetEditDataSourceSettings()
        {
            return this.Read((data, user) => SerializationManager.LoadObjectFromString<DataSourceSettings>(data.Settings ?? NewServerSettings));
        }

        /// <summary>
        /// The settings of a server whose administrator has saved none: its entries are secured
        /// by security groups (legacy security).
        /// </summary>
        private static string NewServerSettings => SerializationManager.SaveObjectToString(new DataSourceSettings { UseLegacySecurity = true });

        /// <summary>
        /// Signs in with the session the OAuth sign-in opened and tells how it went; a session
        /// that waits for the user's second factor asks for it (by e-mail, or another kind).
        /// </summary>
        public RDMSLoginInfo GetLoginInfo()
        {
            var serverInfo = this.GetServerInformation();

            return this.Read((data, user) =>
            {
                var result = ServerLoginResult.Success;

                if (this.FindSession(data).SecondFactorPending)
                {
                    result = user.TwoFactorType == TwoFactorAuthenticationType.Email ? ServerLoginResult.TwoFactorEmailRequired : ServerLoginResult.TwoFactorRequired;
                }
                else if (!user.IsEnabled)
                {
                    result = ServerLoginResult.UserDisabled;
                }
                else if (data.LicenseExpiration != null && data.LicenseExpiration < DateTime.Now)
                {
                    result = ServerLoginResult.SubscriptionExpired;
                }

                return new RDMSLoginInfo(result)
                {
                    User = ToUserEntity(data, user),
                    ServerInfo = serverInfo,
                    ServerVersion = LocalServerStore.ServerVersion,
                    ServerExpiration = data.LicenseExpiration,
                };
            }, true);
        }

        public byte[] GetMaxSessionVersion(string repositoryID)
            => this.Read((data, user) => LocalServerStore.ToVersionBytes(data.GetRepositoryVersion(ToRepositoryID(repositoryID))));

        public BrokeringTreeItem GetPamBrokeringTree()
        {
            return this.Read((data, user) => new BrokeringTreeItem
            {
                Name = "PAM",
                Children = data.PamCredentials.Select(c => new BrokeringTreeItem { ID = c.ID, Name = c.Name }).ToList(),
            });
        }

        public PamCredentialForBrokering GetPamCredentialsForBrokeringById(string credentialPAMID)
        {
            return this.Read((data, user) => data.PamCredentials
                .Where(c => c.ID == credentialPAMID.ToGuid())
                .Select(c => new PamCredentialForBrokering { ID = c.ID, Name = c.Name, UserName = c.UserName })
                .FirstOrDefault());
        }

        public EntryNextActionValue GetPamNextAction(Guid connectionID) => this.GetPamNextActionWithoutConnection(connectionID);

        /// <summary>
        /// What the user must do before using the credential: check it out, wait for an
        /// administrator, or nothing while the checkout is active.
        /// </summary>
        public EntryNextActionValue GetPamNextActionWithoutConnection(Guid connectionID)
        {
            return this.Read((data, user) =>
            {
                var checkout = data.PamCheckouts.LastOrDefault(c => c.CredentialID == connectionID && c.UserName == user.Name && (c.Status == CheckoutStatus.InUse || c.Status == CheckoutStatus.PendingApproval));

                if (checkout == null)
                {
                    return EntryNextActionValue.CheckOut;
                }

                return checkout.Status == CheckoutStatus.PendingApproval ? EntryNextActionValue.WaitForApproval : EntryNextActionValue.None;
            });
        }

        /// <summary>
        /// The password of a privileged credential, for a user whose checkout of it is active.
        /// </summary>
        public SecureString GetPamPassword(string credentialPAMID)
        {
            return this.Read((data, user) =>
            {
                var id = credentialPAMID.ToGuid();

                if (!data.PamCheckouts.Any(c => c.CredentialID == id && c.UserName == user.Name && c.Status == CheckoutStatus.InUse))
                {
                    throw new UnauthorizedAccessException("The credential is not checked out.");
                }

                return StringUtils.ToSecureString(data.PamCredentials.First(c => c.ID == id).Password);
            });
        }

        public RepositoryEntity[] GetRepositories()
            => this.Read((data, user) => data.Repositories.Where(r => LocalServerStore.CanAccess(user, r.ID)).Select(Clone).ToArray());

        public RoleEntity[] GetRoles() => this.Read((data, user) => new RoleEntity[0]);

        public ServerDiagnostic GetServerDiagnostic()
        {
            var server = this.Server;

            return this.Read((data, user) =>
            {
                RequireAdministrator(user);

                var repositories = data.Repositories.Select(r =>
                {
                    var types = data.Entries.Where(e => !e.Removed && (e.Info.RepositoryID ?? Guid.Empty) == r.ID).Select(e => e.Info.MetaData.ConnectionType).ToList();
                    var sessions = types.Count(t => t != ConnectionType.Group && t != ConnectionType.Root && t != ConnectionType.Credential && t != ConnectionType.DataEntry && t != ConnectionType.Document);

                    return new RepositoryDiagnostic
                    {
                        RepositoryId = r.ID,
                        RepositoryName = r.Name,
                        ItemCount = types.Count,
                        EntryCount = types.Count(t => t != ConnectionType.Group && t != ConnectionType.Root),
                        GroupCount = types.Count(t => t == ConnectionType.Group),
                        CredentialCount = types.Count(t => t == ConnectionType.Credential),
                        DataEntryCount = types.Count(t => t == ConnectionType.DataEntry),
                        DocumentCount = types.Count(t => t == ConnectionType.Document),
                        SessionCount = sessions,
                    };
                }).ToList();

                return new ServerDiagnostic
                {
                    ServerName = server,
                    ServerDescription = "Local server kept in " + Path.GetDirectoryName(this.GetStore().FileName),
                    ServerVersion = LocalServerStore.ServerVersion,
                    DBVersion = LocalServerStore.ServerVersion,
                    EntriesSize = data.Entries.Sum(e => (long)(e.Info.Data?.Length ?? 0)),
                    SettingsSize = data.Settings?.Length ?? 0,
                    UserSpecificSettingsSize = data.RoamingSettings.Sum(s => (long)(s.Setting?.Length ?? 0)) + data.Overrides.Sum(o => (long)(o.Data?.Length ?? 0)),
                    ConnectionProtocol = "In-process",
                    RepositoryCount = repositories.Count,
                    Repositories = repositories,
                    ConnectionServerVersion = "0x" + LocalServerStore.ToVersionBytes(data.Version).ToHex(),
                    ConnectionHistoryVersion = data.SettingsHistory.Count.ToString(),
                };
            });
        }

        /// <summary>
        /// What the server supports; marked failed when the server cannot be read.
        /// </summary>
        public WebServerInfo GetServerInformation()
        {
            try
            {
                return this.GetStore().Read(data => new WebServerInfo
                {
                    IsLimitedMode = data.IsLimitedMode,
                    MaxUploadSizeByte = data.MaxUploadSizeByte,
                    SupportsOAuthAuthentication = true,
                    SupportsSeparateDataSourceSettingsSavingAPIs = true,
                    SupportsServerDiagnostics = true,
                    SupportsChildGroupRename = true,
                });
            }
            catch (Exception ex)
            {
                return new WebServerInfo { Failed = true, Exception = ex };
            }
        }

        public DateTime? GetServerTime() => DateTime.UtcNow;

        /// <summary>
        /// The version of the newest change of each vault the user may open.
        /// </summary>
        public byte[][] GetServerVersions()
        {
            return this.Read((data, user) => data.Repositories
                .Where(r => LocalServerStore.CanAccess(user, r.ID))
                .Select(r => LocalServerStore.ToVersionBytes(data.GetRepositoryVersion(r.ID)))
                .ToArray());
        }

        public int GetTwoFactorEmailInterval() => this.GetStore().Read(data => data.TwoFactorEmailInterval);

        public UserEntity[] GetUsers()
            => this.Read((data, user) => data.Users.Where(u => user.IsAdministrator || u.ID == user.ID).Select(u => ToUserEntity(data, u)).ToArray(), true);

        public UserRoamingSettingModel GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
        {
            return this.Read((data, user) => data.RoamingSettings
                .Where(s => s.UserID == user.ID && s.SettingType == settingType && s.CacheID == cacheId)
                .Select(s => new UserRoamingSettingModel { CacheID = s.CacheID, SettingType = s.SettingType, Setting = s.Setting })
                .FirstOrDefault());
        }

        /// <summary>
        /// The connection to the server, opened for the user name and saved password of the data
        /// source.
        /// </summary>
        public DVLSWebClient GetWebClient()
            => this.webClient ??= new DVLSWebClient(this.GetStore(), (this.DataSource as RDMSConnectionDataSource)?.Password);

        public void LockAccessRequest(Guid id)
        {
            this.ChangeAccessRequest(id, true, (request, user) =>
            {
                if (!string.IsNullOrEmpty(request.LockedBy) && request.LockedBy != user.Name)
                {
                    throw new InvalidOperationException("The request is held by " + request.LockedBy + ".");
                }

                request.LockedBy = user.Name;
            });
        }

        /// <summary>
        /// Signs in with an application password, as scripts do. The local server has no
        /// applications, so it refuses every one.
        /// </summary>
        public RDMSLoginInfo Login(string tenantID, LoginParameters parameters)
        {
            return new RDMSLoginInfo(ServerLoginResult.InvalidCredentials)
            {
                ServerInfo = this.GetServerInformation(),
                ServerVersion = LocalServerStore.ServerVersion,
                ErrorMessage = "Unknown application " + tenantID + ".",
            };
        }

        /// <summary>
        /// Ends the session on the server.
        /// </summary>
        public void LogOff()
        {
            var token = this.webClient?.SessionToken;

            if (string.IsNullOrEmpty(token))
            {
                return;
            }

            this.GetStore().Write(data => data.Sessions.RemoveAll(s => s.TokenHash == LocalServerStore.HashToken(token)));
            this.webClient.SessionToken = null;
        }

        public void PrepareLogin()
        {
            this.UserCanceled = false;
            this.webClient = null;
        }

        public void ResetWebClient()
        {
            this.webClient = null;
        }

        public void SaveAccessRequest(AccessRequestEntity accessRequest)
        {
            this.Write((data, user) =>
            {
                if (!LocalServerStore.CanAccess(user, accessRequest.RepositoryID))
                {
                    throw new UnauthorizedAccessException("The vault is not allowed.");
                }

                var request = Clone(accessRequest);
                request.ID = request.ID == Guid.Empty ? Guid.NewGuid() : request.ID;
                request.RequestedLoggedUserName = user.Name;
                request.CreationDate = DateTime.UtcNow;
                request.Status = AccessRequestStatus.Pending;
                request.AuthorizedBy = null;
                request.LockedBy = null;
                data.AccessRequests.RemoveAll(r => r.ID == request.ID);
                data.AccessRequests.Add(request);
                accessRequest.ID = request.ID;
                return request;
            });
        }

        /// <summary>
        /// Saves an entry into its vault; the user must be allowed the vault and, for a private
        /// entry, own it.
        /// </summary>
        public SaveConnectionResultEntity SaveConnection(ConnectionInfoEntity connectionInfo)
        {
            return this.Write((data, user) =>
            {
                var result = SaveConnection(data, user, connectionInfo);
                return new SaveConnectionResultEntity { Result = result.Result, ErrorMessage = result.ErrorMessage, Exists = result.Result == SaveResult.Successful ? result.Exists : null };
            });
        }

        public void SaveConnectionOverride(ConnectionOverrideInfoEntity model)
        {
            this.Write((data, user) =>
            {
                data.Overrides.RemoveAll(o => o.ID == user.ID);
                data.Overrides.Add(new ConnectionOverrideInfoEntity { ID = user.ID, Data = model.Data });
                return true;
            });
        }

        /// <summary>
        /// Saves the entries together: all of them, or none when one is refused.
        /// </summary>
        public BaseResultEntity SaveConnections(ConnectionInfoEntity[] connectionInfos)
        {
            return this.Write((data, user) =>
            {
                var trial = Clone(data);
                var refused = connectionInfos.Select(c => SaveConnection(trial, FindSessionUser(trial, user.ID), c)).FirstOrDefault(r => r.Result != SaveResult.Successful);

                if (refused.Result != SaveResult.Successful)
                {
                    return new BaseResultEntity { Result = refused.Result, ErrorMessage = refused.ErrorMessage };
                }

                connectionInfos.ForEach(c => SaveConnection(data, user, c));
                return new BaseResultEntity { Result = SaveResult.Successful };
            });
        }

        /// <summary>
        /// Saves the data source settings; the ones replaced go to the history.
        /// </summary>
        public void SaveDataSourceSettings(DataSourceSettingsEntity settings)
        {
            this.Write((data, user) =>
            {
                RequireAdministrator(user);

                if (data.Settings != null)
                {
                    data.SettingsHistory.Add(new LocalServerStore.StoredSettingsHistory
                    {
                        ID = data.SettingsHistory.Select(h => h.ID).DefaultIfEmpty(0).Max() + 1,
                        Data = data.Settings,
                        ModifiedBy = user.Name,
                        ModifiedDate = DateTime.UtcNow,
                    });
                }

                data.Settings = settings.Settings;
                data.CacheID = Guid.NewGuid();
                return true;
            });
        }

        /// <summary>
        /// The local server cannot check licence serials, so it registers none.
        /// </summary>
        public BaseResultEntity SaveLicenses(DataSourceLicense[] licenses)
        {
            return this.Read((data, user) =>
            {
                RequireAdministrator(user);
                return new BaseResultEntity { Result = SaveResult.Error, ErrorMessage = "This server cannot validate licence serials." };
            });
        }

        public void SavePermissions(DataSourcePermissionModel model)
        {
            this.Write((data, user) =>
            {
                RequireAdministrator(user);
                data.Permissions = model.ToArray().Select(Clone).ToList();
                data.CacheID = Guid.NewGuid();
                return true;
            });
        }

        public void SaveUserRoamingSetting(UserRoamingSettingModel model)
        {
            this.Write((data, user) =>
            {
                data.RoamingSettings.RemoveAll(s => s.UserID == user.ID && s.SettingType == model.SettingType && s.CacheID == model.CacheID);
                data.RoamingSettings.Add(new LocalServerStore.StoredRoamingSetting { UserID = user.ID, SettingType = model.SettingType, CacheID = model.CacheID, Setting = model.Setting });
                return true;
            });
        }

        /// <summary>
        /// E-mails a user the validation code of the key; the local server puts the e-mail in
        /// its outbox.
        /// </summary>
        public void SendValidationCodeEmail(Guid userID, string email, string key)
        {
            this.Write((data, user) =>
            {
                if (userID != user.ID)
                {
                    RequireAdministrator(user);
                }

                AddValidationCodeEmail(data, userID, email, key);
                return true;
            });
        }

        /// <summary>
        /// E-mails the signed-in user the validation code of the key, to the address given or
        /// else to the user's own.
        /// </summary>
        public void SendValidationCodeEmail(string email, string key)
        {
            this.Write((data, user) =>
            {
                AddValidationCodeEmail(data, user.ID, string.IsNullOrEmpty(email) ? user.Email : email, key);
                return true;
            }, true);
        }

        /// <summary>
        /// Opens a session when there is none, through the data source's own sign-in.
        /// </summary>
        public void TouchProxy()
        {
            if (this.DataSource != null && !this.DataSource.IsLogged)
            {
                this.DataSource.Login();
            }
        }

        public void UnlockAccessRequest(Guid id)
        {
            this.ChangeAccessRequest(id, true, (request, user) => request.LockedBy = null);
        }

        public void UpdateAccessRequestStatus(Guid id, AccessRequestStatus status)
        {
            this.ChangeAccessRequest(id, false, (request, user) =>
            {
                if (!user.IsAdministrator && (request.RequestedLoggedUserName != user.Name || status != AccessRequestStatus.Cancelled))
                {
                    throw new UnauthorizedAccessException("Only administrators can answer access requests.");
                }

                request.Status = status;
            });
        }

        /// <summary>
        /// Checks the second factor the signed-in user gave, of the kind the user's record names:
        /// a passcode of one of the user's Duo devices, asked of the server's Duo application; the
        /// code of the last validation e-mail sent to the user, while it is valid; or the current
        /// code of the user's Azure MFA authenticator. When it is right the session is let in.
        /// </summary>
        public bool ValidateTwoFactor(TwoFactorInfo info)
        {
            return this.Write((data, user) =>
            {
                var code = info?.ValidationCode?.Trim();
                var email = data.Outbox.LastOrDefault(e => e.UserID == user.ID);
                var valid = !string.IsNullOrEmpty(code) && user.TwoFactorType switch
                {
                    TwoFactorAuthenticationType.Duo => IsDuoPasscode(data, user, code),
                    TwoFactorAuthenticationType.Email => email != null && email.Date.AddSeconds(data.TwoFactorEmailInterval) > DateTime.UtcNow && email.Body.EndsWith(" " + code),
                    TwoFactorAuthenticationType.AzureMFA => TwoFactorManager.ValidateServerMode(new TwoFactorInfo { AuthenticationType = user.TwoFactorType, Key = user.TwoFactorSecret, ValidationCode = code }),
                    _ => false,
                };
                this.FindSession(data).SecondFactorPending &= !valid;
                return valid;
            }, true);
        }

        public void UpdatePasswordConfiguration(PasswordConfiguration passwordConfiguration)
        {
            this.Write((data, user) =>
            {
                RequireAdministrator(user);
                var index = data.PasswordTemplates.FindIndex(t => t.ID == passwordConfiguration.ID);

                if (index < 0)
                {
                    throw new KeyNotFoundException("No such password template.");
                }

                data.PasswordTemplates[index] = Clone(passwordConfiguration);
                return true;
            });
        }

        private static void AddValidationCodeEmail(StoreData data, Guid userID, string email, string key)
        {
            if (string.IsNullOrEmpty(email))
            {
                throw new ArgumentException("No e-mail address.");
            }

            var code = ComputeTotp(key, data.TwoFactorEmailInterval, DateTime.UtcNow);
            data.Outbox.Add(new LocalServerStore.StoredEmail { UserID = userID, To = email, Date = DateTime.UtcNow, Body = "Your validation code is " + code });
        }

        private static bool CanSee(StoredUser user, LocalServerStore.StoredEntry entry)
            => LocalServerStore.CanAccess(user, entry.Info.RepositoryID ?? Guid.Empty) && (!entry.Info.IsPrivate || entry.OwnerID == user.ID)
                && (entry.Info.SecurityGroup == Guid.Empty || user.IsAdministrator || user.GroupIDs.Contains(entry.Info.SecurityGroup));

        private static bool CanSee(StoredUser user, AccessRequestEntity request)
            => user.IsAdministrator || request.RequestedLoggedUserName == user.Name;

        private static T Clone<T>(T value)
            => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, CloneOptions), CloneOptions);

        /// <summary>
        /// The time-based code of a base-32 key (RFC 6238, 6 digits, HMAC-SHA1).
        /// </summary>
        private static string ComputeTotp(string key, int interval, DateTime utcNow)
        {
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            var bits = string.Concat((key ?? string.Empty).ToUpperInvariant().Where(c => alphabet.IndexOf(c) >= 0).Select(c => Convert.ToString(alphabet.IndexOf(c), 2).PadLeft(5, '0')));
            var secret = Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
            var counter = BitConverter.GetBytes((long)(new DateTimeOffset(utcNow).ToUnixTimeSeconds() / Math.Max(1, interval)));

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(counter);
            }

            var hash = HMACSHA1.HashData(secret, counter);
            var offset = hash[^1] & 0x0F;
            var value = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            return (value % 1000000).ToString("D6");
        }

        private static bool Contains(string value, string text)
            => (value ?? string.Empty).Contains(text, StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// The user of the session; a session waiting for its second factor serves only the
        /// sign-in calls (<paramref name="signingIn"/>).
        /// </summary>
        private static StoredUser FindSessionUser(StoreData data, string token, bool signingIn = false)
        {
            var session = string.IsNullOrEmpty(token) ? null : data.Sessions.FirstOrDefault(s => s.TokenHash == LocalServerStore.HashToken(token));
            var user = session == null ? null : data.Users.FirstOrDefault(u => u.ID == session.UserID);

            if (user == null || (session.SecondFactorPending && !signingIn))
            {
                throw new UnauthorizedAccessException(InvalidSession);
            }

            return user;
        }

        private static StoredUser FindSessionUser(StoreData data, Guid userID) => data.Users.First(u => u.ID == userID);

        private static bool IsDuoPasscode(StoreData data, StoredUser user, string passcode)
        {
            DuoManager.SetSettings(data.DuoIntegrationKey, data.DuoSecretKey, data.DuoApiHostname);
            return user.DuoDevices.Any(d => DuoManager.Authenticate(user.TwoFactorAccount, d.Device, passcode));
        }

        private static void RequireAdministrator(StoredUser user)
        {
            if (!user.IsAdministrator)
            {
                throw new UnauthorizedAccessException("Only administrators can do this.");
            }
        }

        private static (SaveResult Result, string ErrorMessage, bool Exists) SaveConnection(StoreData data, StoredUser user, ConnectionInfoEntity connectionInfo)
        {
            var repositoryID = connectionInfo.RepositoryID ?? Guid.Empty;

            if (!LocalServerStore.CanAccess(user, repositoryID) || data.Repositories.All(r => r.ID != repositoryID))
            {
                return (SaveResult.AccessDenied, "The vault " + repositoryID + " does not exist or is not allowed.", false);
            }

            var entry = data.Entries.FirstOrDefault(e => e.Info.ID == connectionInfo.ID);

            if (entry != null && !entry.Removed && !CanSee(user, entry))
            {
                return (SaveResult.AccessDenied, "The entry is not allowed.", true);
            }

            var exists = entry != null && !entry.Removed;

            if (entry == null)
            {
                entry = new LocalServerStore.StoredEntry { OwnerID = user.ID };
                data.Entries.Add(entry);
            }

            entry.Info = Clone(connectionInfo);
            entry.Info.RepositoryID = repositoryID;
            entry.Info.IntelligentCacheAction = IntelligentCacheAction.Update;
            entry.Removed = false;
            entry.Version = ++data.Version;
            return (SaveResult.Successful, null, exists);
        }

        private static UserEntity ToUserEntity(StoreData data, StoredUser user)
        {
            var entity = new UserEntity { ID = user.ID, Name = user.Name, Display = string.IsNullOrEmpty(user.Display) ? user.Name : user.Display };
            entity.UserAccount.Email = user.Email;
            entity.UserSecurity.ID = user.ID;
            entity.UserSecurity.IsAdministrator = user.IsAdministrator;
            entity.UserSecurity.Repositories = data.Repositories.Where(r => LocalServerStore.CanAccess(user, r.ID)).Select(Clone).ToList();
            return entity;
        }

        private static Guid ToRepositoryID(string repositoryID)
            => string.IsNullOrEmpty(repositoryID) || repositoryID == "nil" ? Guid.Empty : repositoryID.ToGuid();

        private void ChangeAccessRequest(Guid id, bool administratorOnly, Action<AccessRequestEntity, StoredUser> change)
        {
            this.Write((data, user) =>
            {
                if (administratorOnly)
                {
                    RequireAdministrator(user);
                }

                var request = data.AccessRequests.FirstOrDefault(r => r.ID == id && CanSee(user, r)) ?? throw new KeyNotFoundException("No such access request.");
                change(request, user);
                return true;
            });
        }

        private LocalServerStore.StoredSession FindSession(StoreData data)
            => data.Sessions.First(s => s.TokenHash == LocalServerStore.HashToken(this.webClient.SessionToken));

        private LocalServerStore GetStore() => new LocalServerStore(this.Server);

        private T Read<T>(Func<StoreData, StoredUser, T> read, bool signingIn = false)
        {
            var token = this.webClient?.SessionToken;
            return this.GetStore().Read(data => read(data, FindSessionUser(data, token, signingIn)));
        }

        private T Write<T>(Func<StoreData, StoredUser, T> write, bool signingIn = false)
        {
            var token = this.webClient?.SessionToken;
            return this.GetStore().Write(data => write(data, FindSessionUser(data, token, signingIn)));
        }
    }
}
