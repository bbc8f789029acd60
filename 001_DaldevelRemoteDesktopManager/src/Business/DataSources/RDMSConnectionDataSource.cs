/*
 * Connects the application to a remote server through an RDMSWebApiClient: it signs in by OAuth,
 * or with a scripting application password under PowerShell, then fetches data source settings
 * together with the connection list, and turns each returned connection info into a Connection by
 * decrypting and deserializing it. The order of calls matters. Login fills LoginInfo and IsLogged,
 * GetDataSourceSettings stores the connection infos in dataSourceSettingsConnectionData along with
 * the cache ID and version, and GetConnections converts that stored list. Server capabilities come
 * from ServerInfo, which is cached and copied into the offline engine, and many features switch on
 * it or on IsSupportedSinceVersion. A keep-alive timer runs while logged in. In private vault mode
 * the parent data source's client and login state are used instead of this object's own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Web;
using System.Xml.Serialization;


using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Interfaces;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Exceptions.ConnectionServiceExceptions;
using Daldevel.Server.Pam.Dto;
using Daldevel.Server.Models;
using Daldevel.Server.ApiWrapper;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Utils;

using DaldevelImage = Daldevel.Drawing.Image;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Stored as XML with the other data source settings; members marked XmlIgnore hold runtime
    /// state and are left out, and the password only persists through SafePassword.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("RemoteDesktopManager.Core.XmlSerializers")]
    [XmlType("RDMSConnectionDataSource")]
    public class RDMSConnectionDataSource : BaseConnectionDataSource
    {
        /// <summary>
        /// Prefix of the keys this class writes into the ignored system message list;
        /// FindIgnoredSystemMessageInfo appends the data source ID and the expiration date to it.
        /// </summary>
        private const string POPUP_LICENSE_EXPIRATION = "PopupLicenseExpiration";

        /// <summary>
        /// Fires every ten minutes, but only while enabled; the IsLogged setter turns it on and
        /// off, and Dispose stops it and unhooks the handler.
        /// </summary>
        private readonly System.Timers.Timer timerKeepAlive = new System.Timers.Timer();
        /// <summary>
        /// Shared marker returned by ServerInfo whenever no usable server info exists, so that
        /// getter never returns null and callers test Failed instead.
        /// </summary>
        private readonly WebServerInfo failedWebServerInfo = new WebServerInfo() { Failed = true };
        /// <summary>
        /// Cleared by Logoff, ResetConnectionCache and ResetServerInfoCache; filled by ServerInfo
        /// from LoginInfo or from a fetch that did not fail, and by ForceLoadServerInfo only with
        /// info that did not fail.
        /// </summary>
        private WebServerInfo cachedServerInfo;

        /// <summary>
        /// Set through SetCachePassword from ProcessLoginResult, read by RefreshUserSecurityContext
        /// when it asks the server for the current user, and cleared by ResetCredentialCache.
        /// </summary>
        private SecureString cachePassword;
        /// <summary>
        /// Last full connection list the server sent; reused by GetDataSourceSettings when the
        /// server reports IsConnectionCached instead of resending the connections.
        /// </summary>
        private ConnectionInfoEntity[] connectionDataCache;
        /// <summary>
        /// Version taken from the cache values in HasSecurityChanged; HasSessionChanged uses it
        /// once and then sets it to null, so the next check asks the server again.
        /// </summary>
        private byte[] lastCurrentMaxVersion = new byte[8];

        /// <summary>
        /// Only the DataSourceInfo getter assigns this field, and once filled it is kept for the
        /// life of the object.
        /// </summary>
        private DataSourceInfoEntity dataSourceInfo;
        /// <summary>
        /// Connection infos for the settings load in progress; GetDataSourceSettings(string) resets
        /// it to null before asking the server, and GetConnections converts whatever it holds.
        /// </summary>
        private ConnectionInfoEntity[] dataSourceSettingsConnectionData;

        /// <summary>
        /// This object's own client; ClientWebApi hands out the parent's client instead when in
        /// private vault mode.
        /// </summary>
        private readonly RDMSWebApiClient webApiClient = new RDMSWebApiClient();

        /// <summary>
        /// Built anew by each LoginOAuth call around the client's current web client.
        /// </summary>
        private DVLSOauthConnector oauthConnector;

        public static string DefaultServerName => @"https://127.0.0.1/dvls";

        /// <summary>
        /// The isOffline argument does not change the result; the Windows account name is returned
        /// either way.
        /// </summary>
        private static string GetResolvedIdentityName(WindowsIdentity identity, bool isOffline = false)
        {
            return identity.Name;
        }

        /// <summary>
        /// Timeout goes through ClientWebApi to the client, so the value of 15 matches the
        /// DefaultValue attribute on Timeout; the client is pointed back at this data source, and
        /// Dispose undoes that link.
        /// </summary>
        public RDMSConnectionDataSource()
        {
            Timeout = 15;
            InitializeKeepAliveTimer();

            ClientWebApi.DataSource = this;
        }

        public override DaldevelImage DashboardImageLarge => ImageResources.DashboardDPSLarge;
        public override DaldevelImage ImageLarge => ImageResources.DataSourceDPSLarge;
        public override DaldevelImage ImageSmall => ImageResources.DataSourceDPSSmall;

        public RDMSWebApiClient Client => ClientWebApi;

        /// <summary>
        /// When the user has turned off usage data sharing, the event reports zero vaults instead
        /// of the real repository count.
        /// </summary>
        public override Analytics.EventInfos.DataSource.DataSourceEventInfo GetEventInfo(int numberOfConnections)
        {
            var disable = !OptionManager.Options.ShareUsageData;

            return new Analytics.EventInfos.DataSource.DataSourceEventInfo(DataSourceType.ToString(), numberOfConnections, 
                new Analytics.EventInfos.DataSource.DPSEventInfo(disable ? 0 : RepositoryManager.Repositories.Length));
        }

        /// <summary>
        /// Returns null when the connection test fails or the dialog is cancelled; a failure
        /// message is shown only when there is one and the cause was not a user cancel.
        /// </summary>
        public RepositoryEntity SelectRepository(bool onlyCurrentUser)
        {
            if (!TestConnection(out string connectionErrorMessage, out Exception ex))
            {
                if (!string.IsNullOrEmpty(connectionErrorMessage) && !ErrorManager.IsException<UserCancelConnectionException>(ex))
                {
                    UIService.ShowValidationMessage(MsgResources.UnableToConnectToTheDatabaseCrLfCrLf + connectionErrorMessage);
                }

                return null;
            }

            // OrderByDescending on a bool places the vault whose ID is Guid.Empty first, then the
            // rest by name; for example, vaults B, A and an empty-ID vault come out as empty-ID,
            // A, B.
            var repos = Security.GetRepositories(true);
            repos = ArrayUtils.IsNullOrEmpty(repos) ? Array.Empty<RepositoryEntity>() : repos.OrderByDescending(r => r.ID == Guid.Empty).ThenBy(r => r.Name).ToArray();

            if (ArrayUtils.IsNullOrEmpty(repos))
            {
                repos = new RepositoryEntity[0];
            }
            else
            {
                repos = repos.OrderByDescending(r => r.ID == Guid.Empty).ThenBy(r => r.Name).ToArray();
            }

            var list = new List<RepositoryEntity>();

            // When only the current user's vaults are wanted, the list starts empty, and it stays
            // empty if the user or the user's repository list is null.
            if (onlyCurrentUser)
            {
                var currentUser = Security.GetUser();
                var roles = Security.GetRoles();
                roles ??= Array.Empty<RoleEntity>();
                var roleRepos = new List<Guid>();
                // Each role is cast to UserEntity to read its UserSecurity, and the repository IDs
                // granted by every role are pooled into roleRepos.
                roles.ToList().ForEach(x => roleRepos.AddRange(((UserEntity)x).UserSecurity.GetRepositories().Select(rx => rx.ID).ToArray()));

                if (currentUser != null)
                {
                    var userRepositories = currentUser.UserSecurity.GetRepositories();

                    if (userRepositories != null)
                        foreach (var repository in repos)
                        {
                            // !All(x != id) means at least one entry matches, so a vault is
                            // offered to administrators, or when the user's own repositories or
                            // any role's repositories contain its ID.
                            if (currentUser.UserSecurity.IsAdministrator || !userRepositories.All(r => r.ID != repository.ID) || !roleRepos.All(x => x != repository.ID))
                            {
                                list.Add(repository);
                            }
                        }
                }
            }
            else
            {
                list.AddRange(repos);
            }

            var result = UIService.ShowSelectRepository(list);

            if (result.Canceled)
            {
                return null;
            }

            return result.Repository;
        }

        /// <summary>
        /// Re-reads the signed-in user from the server with the cached password and stores it in
        /// LoginInfo.User; does nothing unless the last login result was Success.
        /// </summary>
        internal void RefreshUserSecurityContext()
        {
            using (DebugStopwatchManager.Create(nameof(RefreshUserSecurityContext)))
            {
                try
                {
                    if (LoginInfo == null || LoginInfo.Result != ServerLoginResult.Success)
                    {
                        return;
                    }

                    var pass = StringUtils.SecureStringToString(cachePassword);

                    var user = Client.GetCurrentUser(pass);

                    LoginInfo.User = user;
                }
                catch (Exception ex)
                {
                    // Any failure logs off while keeping the saved credentials and session state;
                    // only a user cancel is rethrown, so other errors end quietly with the user
                    // logged off.
                    Logoff(false);

                    if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                    {
                        throw;
                    }
                }
            }
        }

        private void DisposeKeepAliveTimer()
        {
            timerKeepAlive.Stop();
            timerKeepAlive.Elapsed -= timerKeepAlive_Elapsed;
        }

        private void InitializeKeepAliveTimer()
        {
            // Ten minutes, which is 600,000 milliseconds.
            timerKeepAlive.Interval = TimeSpan.FromMinutes(10).TotalMilliseconds;
            timerKeepAlive.Elapsed += timerKeepAlive_Elapsed;
        }

        /// <summary>
        /// Elapsed comes from a System.Timers.Timer, so the body runs through ThreadManager.Invoke;
        /// nothing is done while offline or without internet access.
        /// </summary>
        private void timerKeepAlive_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ThreadManager.Invoke(() =>
            {
                if (OfflineManager.IsOffline || !ApplicationService.IsInternetConnected)
                {
                    return;
                }

                try
                {
                    // When IsLive reports false, the client is logged off and the timer is
                    // stopped, so it does not fire again until IsLogged is set to true.
                    if (!IsLive)
                    {
                        Client.LogOff();
                        timerKeepAlive.Enabled = false;
                    }
                }
                catch (Exception ex)
                {
                    // Errors whose message contains the invalid session or invalid token text are
                    // dropped without logging; all other errors are written at debug level, and
                    // none leave the handler.
                    if (!ex.Message.Contains("Invalid session provided!!!") && !ex.Message.Contains("Invalid token provided!!!"))
                    {
                        LogManager.LogDebug(ex);
                    }
                }
            });
        }

        /// <summary>
        /// Shows the expiry warning with the whole number of days left, and returns whether the
        /// user ticked the option not to show the message again.
        /// </summary>
        private bool ShowWillExpireMessage(TimeSpan ts) => UIService.ShowSystemMessage(string.Format(MsgResources.YourLicenseWillExpireInDays, ts.Days)).DontShowMessageAgain;

        public override bool AllowDataSourceSettingsHistory => true;

        public override bool AllowMaximalVersionForAdmin => false;

        public override bool AllowMinimalVersionForAdmin => false;

        public override bool BackupEnabled => ServerInfo.BackupEnabled;

        /// <summary>
        /// Local caching needs both the base setting and an offline mode that allows going offline
        /// after connecting.
        /// </summary>
        public override bool CachingEnabled => base.CachingEnabled && OfflineManager.AllowOffline(this, OfflineMode.AfterConnection);

        /// <summary>
        /// Both certificate properties live on Client, so in private vault mode reading or setting
        /// them works on the parent's client.
        /// </summary>
        public ClientCertificateAuthentication ClientCertificateAuthentication
        {
            get
            {
                return Client.ClientCertificateAuthentication;
            }
            set
            {
                Client.ClientCertificateAuthentication = value;
            }
        }

        public string ClientCertificateThumbprint
        {
            get
            {
                return Client.ClientCertificateThumbprint;
            }
            set
            {
                Client.ClientCertificateThumbprint = value;
            }
        }

        /// <summary>
        /// Stores the offset between local UTC and server time per data source ID, and later reads
        /// subtract it without calling the server. For example, if local time is 12:00:10 when the
        /// server answers 12:00:00, the offset is 10 seconds, and a later local 12:05:10 yields
        /// 12:05:00.
        /// </summary>
        public override DateTime CurrentUtcTime
        {
            get
            {
                var timeOffset = SystemEventsManager.GetTimeOffset(ID);

                if (timeOffset != null)
                {
                    return DateTime.UtcNow - timeOffset.Value;
                }

                // While offline, or when the server returns no time, local UTC is returned and no
                // offset is stored, so the next read tries the server again.
                if (OfflineManager.IsOffline)
                {
                    return DateTime.UtcNow;
                }

                var localTime = DateTime.UtcNow;
                var serverTime = Client.GetServerTime();

                if (serverTime == null)
                {
                    return DateTime.UtcNow;
                }

                SystemEventsManager.SetTimeOffset(ID, localTime - serverTime.Value);

                return serverTime.Value;
            }
        }

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.Roaming;

        /// <summary>
        /// Lookup order: the cached field, then the offline engine's copy when offline, then the
        /// server. The offline engine used here is the one on ConnectionManager.DataSource, which
        /// is not necessarily this object.
        /// </summary>
        public DataSourceInfoEntity DataSourceInfo
        {
            get
            {
                if (dataSourceInfo != null)
                {
                    return dataSourceInfo;
                }

                if (OfflineManager.IsOffline)
                {
                    return ConnectionManager.DataSource.OfflineEngine.DataSourceInfo;
                }

                if (Client == null)
                {
                    return dataSourceInfo;
                }

                try
                {
                    dataSourceInfo = Client.GetDataSourceInfo();

                    ConnectionManager.DataSource.OfflineEngine.DataSourceInfo = dataSourceInfo;
                }
                catch (Exception ex)
                {
                    if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                    {
                        throw;
                    }

                    LogManager.LogError(ex);
                }

                return dataSourceInfo;
            }
        }

        public override DataSourceType DataSourceType => DataSourceType.Daldevel;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.PersonalTeam;

        /// <summary>
        /// The user name is shown without variable expansion, and the password part only says
        /// whether a password is stored, never its value.
        /// </summary>
        public override string Description
        {
            get
            {
                var username = GetResolvedUserName(false);

                var passwordState = "";

                if (!string.IsNullOrEmpty(this.Password))
                {
                    passwordState = MsgResources.PasswordFilledIn;
                }

                return string.Format(MsgResources.TeamConnectionDataSourceDescriptionFormat, base.Description, username, passwordState);
            }
        }

        public override bool IsAccessRequestReady => IsLogged;

        /// <summary>
        /// IsSupportedSinceVersion returns true while the server version is unknown, so this and
        /// the other version checks report support before login.
        /// </summary>
        public override bool IsAccessRequestSupported => IsSupportedSinceVersion("2021.1.8.0");

        public override bool IsAdvancedDataSource => true;

        public override bool IsDuplicateFolderRemovalSupported => true;

        public bool IsDVLSCredentialMode { get; set; } = false;

        /// <summary>
        /// Compares against local DateTime.Now; a missing expiration date gives false, and reading
        /// DataSourceInfo may call the server.
        /// </summary>
        public override bool IsExpired => DataSourceInfo?.LicenseExpiration != null && DataSourceInfo?.LicenseExpiration < DateTime.Now;

        public override bool IsLimitedMode => ServerInfo.IsLimitedMode;

        /// <summary>
        /// In private vault mode the parent's login state is reported and sets are ignored;
        /// otherwise every set also switches the keep-alive timer, so the timer runs only while
        /// logged in.
        /// </summary>
        [XmlIgnore]
        public override bool IsLogged
        {
            get
            {
                if (PrivateVaultMode)
                {
                    return PrivateVaultParentDataSource.IsLogged;
                }

                return base.IsLogged;
            }
            set
            {
                if (PrivateVaultMode)
                {
                    return;
                }

                base.IsLogged = value;

                timerKeepAlive.Enabled = value;
            }
        }

        public override bool IsPrivateVaultFavoritesSupported => IsSupportedSinceVersion("2020.3.0.0");

        public override bool IsPrivateVaultMigrationSupported => false;

        public override bool IsRootTemplatesSupported => IsSupportedSinceVersion("2021.3.0.0");

        public override bool IsServerBackupSupported => true;

        public override bool IsSystemSettingsPermissionsSupported => IsSupportedSinceVersion("2021.3.0.0");

        public override bool IsTwoFactorAvailable => false;

        public override bool IsTwoFactorLocked => false;

        [XmlIgnore]
        public bool LoggedOn => IsLogged;

        [XmlIgnore]
        public string LoggedUserName { get; private set; } = null;

        [XmlIgnore]
        public RDMSLoginInfo LoginInfo { get; set; } = null;

        public override bool MasterPasswordEnabled => IsSupportedSinceVersion("2020.2.2.0");

        public string OAuthRefreshToken { get; set; }

        /// <summary>
        /// Only SafePassword is serialized; this property encodes and decodes through
        /// UnsafeEncryptionManager with Key(). An empty SafePassword reads as an empty string, and
        /// setting null or empty clears SafePassword.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                if (!string.IsNullOrEmpty(SafePassword))
                {
                    return UnsafeEncryptionManager.Deobfuscate(SafePassword, Key());
                }

                return string.Empty;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SafePassword = string.Empty;
                    return;
                }

                SafePassword = UnsafeEncryptionManager.Obfuscate(value, Key());
            }
        }

        public PopupLicenseExpirationType PopupLicenseExpiration { get; set; }

        public override PrivateVaultConnectionType PrivateVaultConnectionTypeDefaultValue => PrivateVaultConnectionType.DPS;

        /// <summary>
        /// These casts rely on the Create…SubDataSource overrides below, which return the RDMS sub
        /// data source types.
        /// </summary>
        public RDMSAttachmentSubDataSource RDMSAttachment => (RDMSAttachmentSubDataSource)Attachment;

        public RDMSLogSubDataSource RDMSLog => (RDMSLogSubDataSource)Log;

        public RDMSSecuritySubDataSource RDMSSecurity => (RDMSSecuritySubDataSource)Security;

        public string SafePassword { get; set; }

        public string Server { get; set; }

        /// <summary>
        /// Never returns null. A cached or login-supplied value wins; otherwise the server is asked
        /// only when a server is set and the connection is ready and online, and the offline
        /// engine's stored copy is the fallback.
        /// </summary>
        public WebServerInfo ServerInfo
        {
            get
            {
                if (cachedServerInfo != null)
                {
                    return cachedServerInfo;
                }

                if (LoginInfo?.ServerInfo != null)
                {
                    cachedServerInfo = LoginInfo.ServerInfo;
                    return cachedServerInfo;
                }

                if (string.IsNullOrEmpty(Server))
                {
                    return failedWebServerInfo;
                }

                // In each of these not-ready or offline states, the stored copy or the failed
                // marker is returned without caching, so a later read tries again.
                if (!ConnectionManager.IsReadyOrOffline)
                {
                    return OfflineEngine.WebServerInfo ?? failedWebServerInfo;
                }

                if (IsOffline || OfflineManager.IsGoingOffline)
                {
                    return OfflineEngine.WebServerInfo ?? failedWebServerInfo;
                }

                if (!IsReady)
                {
                    return OfflineEngine.WebServerInfo ?? failedWebServerInfo;
                }

                WebServerInfo serverInfo = null;

                try
                {
                    serverInfo = Client.GetServerInformation();
                }
                catch
                {
                    if (OfflineEngine.WebServerInfo != null)
                    {
                        return OfflineEngine.WebServerInfo ?? failedWebServerInfo;
                    }
                }

                if (serverInfo == null)
                {
                    return failedWebServerInfo;
                }

                // Failed server info is returned but not cached, so the next read retries the
                // server.
                if (serverInfo.Failed)
                {
                    return serverInfo;
                }

                // A successful fetch is kept both in the offline engine, for later offline use,
                // and in the local cache.
                OfflineEngine.WebServerInfo = serverInfo;
                return cachedServerInfo = serverInfo;
            }
        }

        /// <summary>
        /// Null until login; IsSupportedSinceVersion and EnsureServerIsSupported both handle the
        /// null case.
        /// </summary>
        public string ServerVersion => LoginInfo?.ServerVersion;

        public override bool SupportDatabaseDiagnostic => true;

        public override bool SupportDataSourceInfoHtml => true;

        public override bool SupportDefaultApplicationAccess => true;

        public override bool SupportDisablingDefaultTemplateEditing => IsSupportedSinceVersion("2020.2.0.0");

        public override bool SupportDocumentationTabVisibility => true;

        public override bool SupportDynamicRootCreation => false;

        public override bool SupportEntryExpiringNotification => true;

        public override bool SupportHandbookPageSummaries => true;

        public override bool SupportIntelligentCaching => true;

        public override bool SupportLastUsageLogs => true;

        public override bool SupportLogOff => true;

        public override bool SupportMultiVaultSearch => true;

        public override bool SupportOfflineMode => true;

        public override bool SupportOtherApplicationsAccess => true;

        public override bool SupportOverrideConnectionCredentialsWithPAM => IsSupportedSinceVersion("2020.2.9.0");

        public override bool SupportPAM => true;

        public override bool SupportPAMApproval => IsSupportedSinceVersion("2020.2.1.0");

        public override bool SupportPingOnline => PingOnlineMethod != PingOnlineMethod.None;

        public override bool SupportPrivateVaultRootCreation => false;

        public override bool SupportRecordingServer => ServerInfo.SupportsRecordingServer;

        public override bool SupportRemoteTRPRecording => ServerInfo.SupportsRemoteTRPRecording;

        public override bool SupportRoamingSettings => true;

        public override bool SupportsChildGroupRename => ServerInfo != null && ServerInfo.SupportsChildGroupRename;

        public override bool SupportServerCacheReset => true;

        public override bool SupportTemplatePermissions => false;

        public override bool SupportTimeBasedAccess => true;

        public override bool SupportUserTimeBasedAccess => IsSupportedSinceVersion("2020.2.1.0");

        public override string SvgName => SvgNames.DPS;

        public bool TestLoginMode { get; set; }

        /// <summary>
        /// The value lives on ClientWebApi and not in this object, so in private vault mode it
        /// reads and writes the parent's client setting.
        /// </summary>
        [DefaultValue(15)]
        public int Timeout
        {
            get
            {
                return ClientWebApi.Timeout;
            }
            set
            {
                ClientWebApi.Timeout = value;
            }
        }

        public override string TypeName => BusinessResources.DataSourceType_RDMS;

        /// <summary>
        /// Stored on the client; TestConnection and GetDataSourceSettings check Client.UserCanceled
        /// to turn a cancel into the matching result or exception.
        /// </summary>
        [XmlIgnore]
        public override bool UserCancelled
        {
            get
            {
                return Client.UserCanceled;
            }
            set
            {
                Client.UserCanceled = value;
            }
        }

        public string UserName { get; set; }

        public bool UseWindowsAuthentication { get; set; }

        /// <summary>
        /// In private vault mode with an RDMS parent, the parent's client is used, so login state,
        /// timeout and certificates are shared; any other parent type falls back to this object's
        /// own client.
        /// </summary>
        protected RDMSWebApiClient ClientWebApi
        {
            get
            {
                if (PrivateVaultMode)
                {
                    if (PrivateVaultParentDataSource is RDMSConnectionDataSource dataSource)
                    {
                        return dataSource.ClientWebApi;
                    }
                }

                return webApiClient;
            }
        }

        /// <summary>
        /// Read on each use, so a change to the option affects the next load.
        /// </summary>
        private static bool RunMultiThreaded => !OptionManager.Options.DisableMultiThreadLoading;

        public override void ApproveAccessRequest(Guid id, string message, string authorizedUsername, DateTime? expirationDate)
        {
            Client.ApproveAccessRequest(id, message, authorizedUsername, expirationDate);
        }

        /// <summary>
        /// Copies this object's settings onto the given data source, after the base copy; targets
        /// that are not RDMS data sources get only the base part. Password goes through both
        /// properties, so the target re-encodes it, and Timeout and the certificate settings land
        /// on the target's client.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            if (!(dataSource is RDMSConnectionDataSource source))
            {
                return;
            }

            source.Password = this.Password;
            source.PromptForOfflineMode = this.PromptForOfflineMode;
            source.SessionCachingType = this.SessionCachingType;
            source.UserName = this.UserName;
            source.Server = this.Server;
            source.PopupLicenseExpiration = this.PopupLicenseExpiration;
            source.UseWindowsAuthentication = this.UseWindowsAuthentication;
            source.ClientCertificateThumbprint = this.ClientCertificateThumbprint;
            source.ClientCertificateAuthentication = this.ClientCertificateAuthentication;
            source.Timeout = this.Timeout;
            source.OAuthRefreshToken = this.OAuthRefreshToken;
        }

        public override bool CanMigrateDataSource() => true;

        public bool CheckInPamCredential(Guid pamCredentialID) => Client.CheckInPamCredential(pamCredentialID);

        public PamCheckout CheckoutPamCredential(PamCheckout checkout) => Client.CheckoutPamCredential(checkout);

        /// <summary>
        /// Clears the password and user name but leaves OAuthRefreshToken; ResetCredentialCache is
        /// what clears that token.
        /// </summary>
        public override void ClearCredentials()
        {
            base.ClearCredentials();

            this.Password = string.Empty;
            UserName = string.Empty;
        }

        public override void CreateAccessRequest(AccessRequestEntity accessRequest)
        {
            Client.SaveAccessRequest(accessRequest);
        }

        /// <summary>
        /// Builds a plain text report from the server diagnostic, falling back to the base report
        /// when the server does not support diagnostics.
        /// </summary>
        public override string CreateDataSourceAnalysis()
        {
            if (!ServerInfo.SupportsServerDiagnostics)
            {
                return base.CreateDataSourceAnalysis();
            }

            ServerDiagnostic diagnostic = ClientWebApi.GetServerDiagnostic();

            var result = new StringBuilder();

            // The ID and type come from ConnectionManager.DataSource, the current data source, and
            // not from this object.
            result.AppendLine("Data source ID:   " + ConnectionManager.DataSource.ID);
            result.AppendLine("Server name:      " + diagnostic.ServerName);
            result.AppendLine("Description:      " + diagnostic.ServerDescription);
            result.AppendLine("Server version:   " + diagnostic.ServerVersion);
            result.AppendLine("DB version:       " + diagnostic.DBVersion);

            result.AppendLine("Data source type: " + ConnectionManager.DataSource.TypeName);
            result.AppendLine("Data source size: " + FormatManager.FormatByteToString(diagnostic.EntriesSize, false, false));
            result.AppendLine("Data source settings size: " + FormatManager.FormatByteToString(diagnostic.SettingsSize, false, false));
            result.AppendLine("User specific settings size: " + FormatManager.FormatByteToString(diagnostic.UserSpecificSettingsSize, false, false));
            result.AppendLine("Connection protocol: " + diagnostic.ConnectionProtocol);

            // The text starts as True or False for retry during login; the mode and engine type
            // are added in parentheses when either retry during login or after-connection offline
            // is allowed.
            var offline = OfflineManager.AllowOffline(OfflineMode.EnableOfflineRetryDuringLogin).ToString();

            if (OfflineManager.AllowOffline(OfflineMode.EnableOfflineRetryDuringLogin))
            {
                offline = offline + " (" + OfflineManager.OfflineMode + " - " + OfflineManager.OfflineEngineType + ")";
            }
            else if (OfflineManager.AllowOffline(OfflineMode.AfterConnection))
            {
                offline = offline + " (" + OfflineManager.OfflineMode + " - " + OfflineManager.OfflineEngineType + ")";
            }

            result.AppendLine("Offline:                      " + offline);

            result.AppendLine("Allow connection states:      " + diagnostic.AllowConnectionStates);
            result.AppendLine("Create read-only user:        " + diagnostic.AutoCreateReadOnlyUser);
            result.AppendLine("Only from this AD group:      " + diagnostic.AutoCreateGroupFilter);
            result.AppendLine(string.Empty);
            result.AppendLine(string.Format("Vaults:     {0}", diagnostic.RepositoryCount));

            // A null vault list is reported with a message instead of totals.
            if (diagnostic.Repositories == null)
            {
                result.AppendLine(string.Empty);
                result.AppendLine("Could not get vaults information. The server version is probably out of date.");
                result.AppendLine(string.Empty);
            }
            else
            {
                result.AppendLine(string.Format("Total Entries:               {0}", diagnostic.Repositories?.Sum(r => r.EntryCount)));
                result.AppendLine(string.Format("Total Items:                 {0}", diagnostic.Repositories?.Sum(r => r.ItemCount)));
                result.AppendLine(string.Empty);

                diagnostic.Repositories?.ForEach(repo =>
                {
                    result.AppendLine(string.Format(" {0} - {1}", repo.RepositoryName, repo.RepositoryId));

                    // {0,5} right-aligns a number in five characters, so 42 prints as three spaces
                    // and then 42.
                    result.AppendLine(string.Format("  Entries/Items:   {0,5}/{1}", repo.EntryCount, repo.ItemCount));
                    result.AppendLine(string.Format("   Sessions:       {0,5}", repo.SessionCount));
                    result.AppendLine(string.Format("   Data entries:   {0,5}", repo.DataEntryCount));
                    result.AppendLine(string.Format("   Credentials:    {0,5}", repo.CredentialCount));
                    result.AppendLine(string.Format("   Sub connections:{0,5}", repo.SubConnectionCount));
                    result.AppendLine(string.Format("   Documents:      {0,5}", repo.DocumentCount));
                    result.AppendLine(string.Format("   Contacts:       {0,5}", repo.ContactCount));

                    var totalA = repo.SessionCount + repo.DataEntryCount + repo.CredentialCount + repo.SubConnectionCount + repo.DocumentCount + repo.ContactCount;

                    result.AppendLine(string.Format("   --> Sub total:  {0,5}", totalA));
                    result.AppendLine(string.Empty);
                    result.AppendLine(string.Format("   Session tools:  {0,5}", repo.SessionToolCount));
                    result.AppendLine(string.Format("   Folders:        {0,5}", repo.GroupCount));

                    // Sub connections count in the sub total but are taken out of the total. For
                    // example, with sessions 10, data entries 2, credentials 3, sub connections 4,
                    // documents 1 and contacts 0, totalA is 20; adding 5 tools and 6 folders and
                    // removing the 4 gives 27.
                    var totalB = totalA + repo.SessionToolCount + repo.GroupCount - repo.SubConnectionCount;

                    result.AppendLine(string.Format("   --> Total:      {0,5}", totalB));

                    result.AppendLine(string.Empty);
                    result.AppendLine(string.Format("   Virtual folders:{0,5}", repo.VirtualFolderCount));
                    result.AppendLine(string.Format("   Custom images:  {0,5}", repo.CustomImageCount));
                    result.AppendLine(string.Format("   RTF notes:      {0,5}", repo.RTFNoteCount));
                    result.AppendLine(string.Empty);
                });
            }

            result.AppendLine(string.Format("Connection client version:  0x{0}", ConnectionManager.DataSource.ConnectionCacheVersion.ToHex()));
            result.AppendLine("Connection server version:  " + diagnostic.ConnectionServerVersion);
            result.AppendLine("Connection history version: " + diagnostic.ConnectionHistoryVersion);

            return result.ToString();
        }

        public override bool DeleteConnection(Connection connection)
        {
            return Client.DeleteConnection(connection);
        }

        public override bool DeleteDataSourceSettingHistory(int historyId)
        {
            return Client.DeleteDataSourceSettingHistory(historyId);
        }

        /// <summary>
        /// Older servers save templates with the whole settings through the base class; newer ones
        /// have a dedicated call, after which the settings are refreshed so the local copy no
        /// longer holds the template.
        /// </summary>
        public override void DeletePasswordTemplate(PasswordConfiguration template)
        {
            if (!ServerInfo.SupportsSeparateDataSourceSettingsSavingAPIs)
            {
                base.DeletePasswordTemplate(template);
                return;
            }

            Client.DeletePasswordConfiguration(template);
            ConnectionManager.RefreshDataSourceSettings();
        }

        public override void DenyAccessRequest(Guid id, string message, string authorizedUserName)
        {
            Client.DenyAccessRequest(id, message, authorizedUserName);
        }

        /// <summary>
        /// The base is disposed first; the timer is then stopped and the client's back reference
        /// cleared.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            DisposeKeepAliveTimer();
            ClientWebApi.DataSource = null;
        }

        public (byte[] bytes, string filename) DownloadRecording(Guid recordingID) => Client.DownloadRecording(recordingID);

        public override AccessRequestEntity GetAccessRequest(Guid id)
        {
            return Client.GetAccessRequest(id);
        }

        public override AccessRequestEntity[] GetAccessRequests()
        {
            return Client.GetAccessRequests();
        }

        /// <summary>
        /// Returns an empty array instead of calling the server when the data source is not ready
        /// or is offline.
        /// </summary>
        public PamCheckout[] GetActivePendingPamCheckouts()
        {

            if (IsReady && !IsOffline)
            {
                return Client.GetActivePendingPamCheckouts();
            }

            return Array.Empty<PamCheckout>();
        }

        public override TwoFactorEntity GetBaseUserTwoFactorEntity(Guid userInfoId, TwoFactorAuthenticationType twoFactorAuthenticationType)
        {
            return Client.GetBaseUserTwoFactorEntity(userInfoId, twoFactorAuthenticationType);
        }

        /// <summary>
        /// Chooses the intelligent or the regular cache ID to match SessionCachingType; returns an
        /// empty string when the server gives no cache values.
        /// </summary>
        public override string GetConnectionCacheID()
        {
            var result = Client.GetCacheValues(Engine.RepositoryID);

            if (result == null)
            {
                return string.Empty;
            }

            if (SessionCachingType == SessionCachingType.Intelligent)
            {
                return result.IntelligentCacheID;
            }

            return result.ConnectionCacheID;
        }

        /// <summary>
        /// The none repository yields only a generated root connection. Otherwise the infos loaded
        /// by GetDataSourceSettings are converted; in private vault mode fresh data is fetched with
        /// the current cache ID and version, and when it arrives the cache ID and version are
        /// updated too.
        /// </summary>
        public override Connection[] GetConnections()
        {
            using (GetConnectionsStopwatch())
            {
                if (RepositoryID == RepositoryManager.NoneRepositoryID.ToString())
                {
                    return new[] { RootConnectionManager.CreateNoneRootConnection() };
                }

                var connectionInfos = dataSourceSettingsConnectionData;

                if (PrivateVaultMode)
                {
                    var data = Client.GetData(ConnectionCacheID, ConnectionCacheVersion, RepositoryID);

                    if (data != null)
                    {
                        connectionInfos = data.Connections;
                        ConnectionCacheVersion = data.Version;
                        ConnectionCacheID = data.ConnectionCacheID;
                    }
                }

                var result = ExtractConnectionFromConnectionInfo(connectionInfos);

                LogGetConnections(result);

                return result.ToArray();
            }
        }

        /// <summary>
        /// Fetched directly for the given vaults, with no caching of the infos or versions.
        /// </summary>
        public override Connection[] GetConnectionsWithMultiVaultFilter(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters)
        {
            var connectionInfos = Client.GetConnectionsWithMultiVaultFilter(repositoryIDs, searchParameters);

            return ExtractConnectionFromConnectionInfo(connectionInfos).ToArray();
        }

        public override ConnectionType[] GetConnectionTypes(Guid[] repositoryIDs)
        {
            return Client.GetConnectionTypes(repositoryIDs);
        }

        /// <summary>
        /// The credential mode flag stays set on the client after the call, so later calls on the
        /// same client run in that mode until something resets it.
        /// </summary>
        public CredentialEntryDetails GetCredentialEntryDetails(Guid connectionId)
        {
            Client.IsDVLSCredentialMode = true;
            return Client.GetCredentialEntryDetails(connectionId);
        }

        /// <summary>
        /// The tree arrives without parent links; InitializeCredentialTreeParents fills them in
        /// before it is returned.
        /// </summary>
        public EntrySummary GetCredentialTree(Guid repositoryId)
        {
            Client.IsDVLSCredentialMode = true;
            EntrySummary tree = Client.GetCredentialsTree(repositoryId);
            InitializeCredentialTreeParents(tree);
            return tree;
        }

        /// <summary>
        /// A null job yields null without calling the server.
        /// </summary>
        public override BackupLogEntity[] GetDatabaseBackupLogs(Entities.BackupJobEntity backupJobEntity)
        {
            return backupJobEntity == null ? null : Client.GetDatabaseBackupLogs(backupJobEntity.ID.ToString());
        }

        public override DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories()
        {
            return Client.GetDataSourceSettingHistories();
        }

        public override string GetDataSourceSettingHistoryData(int historyID)
        {
            return Client.GetDataSourceSettingHistoryData(historyID);
        }

        /// <summary>
        /// When the current vault ID is not among the user's vaults (compared without case), the
        /// first vault by name is selected and RepositoryManager switches to it. With no vaults at
        /// all, the ID becomes null, no switch happens, and null is passed on.
        /// </summary>
        public override DataSourceSettings GetDataSourceSettings()
        {
            var repositoryID = RepositoryManager.RepositoryID;
            var repositories = this.Security?.GetRepositories(true) ?? new RepositoryEntity[0];

            // Make sure the repositoryID is not stale
            if (repositories.Any(repo => string.Equals(repo.ID.ToString(), repositoryID, StringComparison.CurrentCultureIgnoreCase)) == false)
            {
                repositoryID = repositories.OrderBy(r => r.Name).FirstOrDefault()?.ID.ToString();

                if (Guid.TryParse(repositoryID, out Guid repoIDGuid))
                {
                    RepositoryManager.ChangeRepository(repoIDGuid);
                }
            }

            return GetDataSourceSettings(repositoryID);
        }

        /// <summary>
        /// Requires Windows authentication to be allowed when it is in use; otherwise an error is
        /// shown and a user-cancel exception ends the load. ValidateUseWindowsAuthentication can
        /// itself throw TryGoOfflineException when the server is unreachable.
        /// </summary>
        public DataSourceSettings GetDataSourceSettings(string repositoryID)
        {
            if (!ValidateUseWindowsAuthentication())
            {
                UIManager.ShowErrorMessage(MsgResources.WindowsAuthenticationIsDisabled);
                throw new UserCancelConnectionException();
            }

            // Cleared first, so an exception below cannot leave the previous load's connection
            // list for GetConnections.
            dataSourceSettingsConnectionData = null;

            var result = Client.GetData(ConnectionCacheID, ConnectionCacheVersion, repositoryID);

            if (Client.UserCanceled)
            {
                throw new UserCancelConnectionException();
            }

            if (result == null)
            {
                throw new TryGoOfflineException("Could not obtain data source settings. The server might not be responding.");
            }

            // Without connections, the settings are returned as they are: cache ID, version,
            // repository and connection data are left untouched, and the connection list stays
            // null.
            if (result.IncludeConnections == false)
            {
                return ToDataSourceSettings(result);
            }

            {
                // The cache ID and version are sent back on the next GetData call and on the
                // change checks, so they must match the caching mode in use.
                ConnectionCacheID = SessionCachingType == SessionCachingType.Intelligent ? result.IntelligentCacheID : result.ConnectionCacheID;
                ConnectionCacheVersion = result.Version;

                // With no repository object from the server: the none repository stays as it is, a
                // missing or "nil" ID falls back to the default repository, and any other ID is
                // looked up through Security.
                if (result.Repository == null)
                {
                    if (RepositoryID == RepositoryManager.NoneRepositoryID.ToString())
                    {
                        Repository = RepositoryManager.GetNoneRepository();
                    }
                    else if (string.IsNullOrEmpty(result.RepositoryID) || result.RepositoryID == "nil")
                    {
                        RepositoryID = BusinessManager.RepositoryService.DefaultRepositoryIDString;
                        Repository = Security.GetRepository(RepositoryID);
                    }
                    else
                    {
                        RepositoryID = result.RepositoryID;
                        Repository = Security.GetRepository(RepositoryID);
                    }
                }
                else
                {
                    RepositoryID = result.Repository.ID.ToString();
                    Repository = result.Repository;
                }
            }

            // When the server reports the connections as cached it sends none, so the list kept
            // from the last full response is reused; otherwise the new list replaces both copies.
            if (result.IsConnectionCached)
            {
                dataSourceSettingsConnectionData = connectionDataCache;
            }
            else
            {
                dataSourceSettingsConnectionData = result.Connections;
                connectionDataCache = result.Connections;
            }

            return ToDataSourceSettings(result);
        }

        public override DataSourceSettings GetEditDataSourceSettings()
        {
            // Newer servers have a dedicated call for the editable settings; older ones go through
            // the base class.
            if (ServerInfo.SupportsSeparateDataSourceSettingsSavingAPIs)
            {
                return Client.GetEditDataSourceSettings();
            }

            return base.GetEditDataSourceSettings();
        }

        public override string GetErrorMessageInformation()
        {
            // ServerVersion is null before login, in which case the version part is left empty.
            return string.Format("Server version: {0}\r\nService type: WebApi\r\n", ServerVersion);
        }

        public Server.ApiWrapper.Models.Pam.Dto.BrokeringTreeItem GetPamBrokeringTree(bool isDVLSCredentialMode)
        {
            // The credential mode flag is set on the client for each call and stays that way
            // afterwards.
            Client.IsDVLSCredentialMode = isDVLSCredentialMode;
            return Client.GetPamBrokeringTree();
        }

        public PamCredentialForBrokering GetPamCredentialsForBrokeringById(string credentialPAMID, bool isDVLSCredentialMode)
        {
            Client.IsDVLSCredentialMode = isDVLSCredentialMode;
            return Client.GetPamCredentialsForBrokeringById(credentialPAMID);
        }

        public Server.EntryNextAction.EntryNextAction GetPamNextAction(Guid connectionID) => Client.GetPamNextAction(connectionID);

        public Server.EntryNextAction.EntryNextAction GetPamNextActionWithoutConnection(Guid connectionID)
        {
            Client.IsDVLSCredentialMode = true;
            return Client.GetPamNextActionWithoutConnection(connectionID);
        }

        public SecureString GetPamPassword(string credentialPAMID) => Client.GetPamPassword(credentialPAMID);

        public override IPermissionsProvider GetPermissionsProvider()
        {
            // Only servers with the dedicated settings APIs return a permissions model; older ones
            // use the base provider.
            if (!ServerInfo.SupportsSeparateDataSourceSettingsSavingAPIs)
            {
                return base.GetPermissionsProvider();
            }

            return new PermissionProvider(Client.GetDataSourcePermissions());
        }

        public override byte[][] GetServerVersions()
        {
            return Client.GetServerVersions();
        }

        /// <summary>
        /// While offline, no call is made and null is returned, as it is when the server has no
        /// such setting.
        /// </summary>
        public override string GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
        {
            if (OfflineManager.IsOffline)
            {
                return null;
            }

            var setting = Client.GetUserRoamingSettings(settingType, cacheId);
            return setting?.Setting;
        }

        /// <summary>
        /// Returns true to force a full reload. Without a cache ID, the offline engine's cache ID
        /// and version are used when present and not expired; a missing engine, an empty CacheID or
        /// an expired cache also forces a reload.
        /// </summary>
        public override bool HasSecurityChanged()
        {
            if (string.IsNullOrEmpty(ConnectionCacheID))
            {
                if (OfflineEngine == null)
                {
                    return true;
                }

                if (OfflineEngine.CacheID == Guid.Empty)
                {
                    return true;
                }

                if (OfflineEngine.IsExpired)
                {
                    return true;
                }

                ConnectionCacheID = OfflineEngine.CacheID.ToString();
                ConnectionCacheVersion = OfflineEngine.Version;
            }

            var values = Client.GetCacheValues(Engine.RepositoryID);

            if (values == null)
            {
                return true;
            }

            // Cache the versioning
            lastCurrentMaxVersion = values.Version;

            var cacheID = SessionCachingType == SessionCachingType.Intelligent ? values.IntelligentCacheID : values.ConnectionCacheID;

            // Compared without case against the ID for the active caching mode; even with matching
            // IDs, a missing root connection still counts as a change.
            if (!StringUtils.AreCaseInsensitiveEquals(ConnectionCacheID, cacheID))
            {
                return true;
            }

            return !Engine.HasRootConnection;
        }

        /// <summary>
        /// Uses the version saved by a preceding HasSecurityChanged when there is one, otherwise
        /// asks the server, and reports a change whenever VersionEqual finds the versions differ.
        /// </summary>
        public override bool HasSessionChanged()
        {
            if (!CachingEnabled)
            {
                return base.HasSessionChanged();
            }

            var currentMaxVersion = lastCurrentMaxVersion ?? Client.GetMaxSessionVersion(Engine.RepositoryID);

            // Clean up as we don't need it anymore
            lastCurrentMaxVersion = null;

            if (!VersionEqual(currentMaxVersion))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares with System.Version, one part at a time: a server at 2021.2.0.0 passes
        /// 2021.1.8.0, and one at 2020.3.0.0 fails 2021.3.0.0. An unknown server version returns
        /// defaultValue, and a version string that System.Version cannot parse throws.
        /// </summary>
        public bool IsSupportedSinceVersion(string version, bool defaultValue = true)
        {
            if (string.IsNullOrEmpty(this.ServerVersion))
            {
                return defaultValue;
            }

            return new Version(this.ServerVersion) >= new Version(version);
        }

        public override bool IsVPNTypeSupported(VPNTypeDescriptors.VPNTypeDescriptor descriptor)
        {
            // The gateway VPN depends on the server's flag; every other VPN type is allowed.
            if (descriptor is VPNTypeDescriptors.DaldevelGatewayVPNTypeDescriptor)
            {
                return ServerInfo.DaldevelGatewayEnabled;
            }

            return true;
        }

        public override void LockAccessRequest(Guid id)
        {
            Client.LockAccessRequest(id);
        }

        public override void Login()
        {
            this.Login(true);
        }

        /// <summary>
        /// Server info is loaded first so the scripting, Windows authentication and OAuth steps can
        /// read its flags. Under PowerShell with a scripting application password, login uses the
        /// scripting tenant ID and skips OAuth entirely.
        /// </summary>
        public ServerLoginResult Login(bool useCredentials)
        {
            ForceLoadServerInfo();

            if (PowerShellManager.IsPowerShell && !string.IsNullOrEmpty(this.ScriptingApplicationPassword))
            {
                var parameters = new LoginParameters();

                parameters.Version = ApplicationManager.Version;
                parameters.Client = "Scripting";
                parameters.Platform = ApplicationManager.Descriptor.ClientPlatform.ToString();
                parameters.Password = ScriptingApplicationPassword;

                LoginInfo = Client.Login(ScriptingTenantID, parameters);
                // The offline hash and user name are stored so the same scripting credentials can
                // be checked later without the server.
                this.OfflineEngine.OfflineHash = CreateOfflineHash(ScriptingApplicationPassword);
                this.OfflineEngine.OfflineUserName = GetResolvedUserName(true, true);

                ProcessLoginResult(ScriptingTenantID, ScriptingApplicationPassword, false, true);

                return LoginInfo.Result;
            }

            if (!ValidateUseWindowsAuthentication())
            {
                UIManager.ShowErrorMessage(MsgResources.WindowsAuthenticationIsDisabled);
                this.UserCancelled = true;
                return ServerLoginResult.Failed;
            }

            // An existing login is reported as success without another round trip, and OAuth only
            // starts on a thread that is allowed to prompt.
            if (IsLogged)
            {
                return ServerLoginResult.Success;
            }

            if (!ThreadManager.CanPromptFromCurrentThread)
            {
                throw new UserCancelConnectionException("Login from current thread is not allowed.");
            }

            Client.PrepareLogin();

            var username = GetResolvedUserName(true, false);

            return LoginOAuth(username);
        }

        /// <summary>
        /// Logs off at the server, drops the cached server info, stops the keep-alive through
        /// IsLogged, resets the web client and clears LoginInfo. Passing false keeps the saved
        /// credentials, refresh tokens and session state; this is what RefreshUserSecurityContext
        /// uses after a failure.
        /// </summary>
        public override void Logoff(bool resetCredentials = true)
        {
            LogManager.LogDebug("RDMS Client Logoff");

            Client.LogOff();

            cachedServerInfo = null;
            IsLogged = false;
            Client.ResetWebClient();
            LoginInfo = null;
            Engine.Logoff();

            if (!resetCredentials)
            {
                return;
            }

            DataSourceManager.RemoveSessionState(ID.ToString());
            DataSourceAuthenticationManager.Logoff(this);
            ResetCredentialCache();
        }

        public override void Migrate()
        {
            base.Migrate();

            // This data source type turns retry-during-login offline mode into offline disabled.
            if (OfflineMode == OfflineMode.EnableOfflineRetryDuringLogin)
            {
                OfflineMode = OfflineMode.DisableOffline;
            }
        }

        /// <summary>
        /// Once dirty, the flag stays set; an original that is not an RDMS data source leaves it as
        /// it is.
        /// </summary>
        public override void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            base.OfflineCacheDirty(original);

            if (IsOfflineCacheDirty)
            {
                return;
            }

            if (!(original is RDMSConnectionDataSource source))
            {
                return;
            }

            // Set before the checks, so an OriginalCompare hit on the password, server or user
            // name, or a changed Windows authentication flag, returns with the cache marked dirty;
            // only when none of these hits is it cleared again.
            IsOfflineCacheDirty = true;

            if (OriginalCompare(source.SafePassword, SafePassword))
            {
                return;
            }
            if (OriginalCompare(source.Server, Server))
            {
                return;
            }
            if (OriginalCompare(source.UserName, UserName))
            {
                return;
            }
            if (source.UseWindowsAuthentication != this.UseWindowsAuthentication)
            {
                return;
            }

            IsOfflineCacheDirty = false;
        }

        /// <summary>
        /// No server gives false; PingOnlineMethod.None gives true without any network call; errors
        /// are logged silently and give false.
        /// </summary>
        public override bool PingOnline()
        {
            try
            {
                if (string.IsNullOrEmpty(Server))
                {
                    return false;
                }

                if (PingOnlineMethod == PingOnlineMethod.None)
                {
                    return true;
                }

                return PingManager.IsUrlOnline(Server);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return false;
            }
        }

        public override void RemoveDuplicateFolders()
        {
            // Each connection DiagnosticManager reports is deleted with its own server call, and
            // the results of those calls are ignored.
            DiagnosticManager.AnalyseDuplicateGroups().ForEach(x => Client.DeleteConnection(x));
        }

        public override void ResetConnectionCache()
        {

            base.ResetConnectionCache();

            // Server info is cleared as well, so the next ServerInfo read asks the server.
            cachedServerInfo = null;
        }

        /// <summary>
        /// Stored refresh tokens are cleared under both the logged user name and the expanded
        /// configured user name, since a login may have stored them under either. LoggedUserName
        /// must still be set when this runs.
        /// </summary>
        public override void ResetCredentialCache()
        {
            DaldevelServerManager.ClearRefreshToken(this.Server, LoggedUserName);
            DaldevelServerManager.ClearRefreshToken(this.Server, VariableManager.ExpandVariables(UserName));

            LoggedUserName = null;
            cachePassword = null;

            OAuthRefreshToken = string.Empty;
        }

        /// <summary>
        /// LoginInfo.ServerInfo is cleared too; otherwise the ServerInfo getter would fill the
        /// cache again from it.
        /// </summary>
        public override void ResetServerInfoCache()
        {
            cachedServerInfo = null;

            if (LoginInfo == null)
            {
                return;
            }

            LoginInfo.ServerInfo = null;
        }

        public override void ResetUserCache()
        {
            // The user is re-read from the server before the base resets its cache.
            RefreshUserSecurityContext();

            base.ResetUserCache();
        }

        /// <summary>
        /// A null reply from the server gives null. A failed save shows the error but still returns
        /// the reply's Exists flag.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            using (DebugStopwatchManager.Create(@"RDMS.SaveConnection"))
            {
                var result = Client.SaveConnection(RDMSBusinessHelper.ToConnectionInfoEntity(this, connection, Engine.SecurityProvider));

                if (result == null)
                {
                    return null;
                }

                if (result.Result != SaveResult.Successful)
                {
                    RDMOManager.ShowSaveResultError(result.Result, result.ErrorMessage);
                }

                return result.Exists;
            }
        }

        public override void SaveConnectionOverrides(string content)
        {
            // The overrides are stored for the current user ID, or for Guid.Empty when no ID is
            // known.
            var model = new ConnectionOverrideInfoEntity { Data = content, ID = SecurityManager.UserInfoID.GetValueOrDefault() };

            Client.SaveConnectionOverride(model);
        }

        public override bool SaveConnections(Connection[] connections)
        {
            var result = Client.SaveConnections(RDMSBusinessHelper.ToConnectionInfos(this, connections, Engine.SecurityProvider));

            // Shows the server's error on failure; returns true only when the result is
            // Successful.
            if (result.Result != SaveResult.Successful)
            {
                RDMOManager.ShowSaveResultError(result.Result, result.ErrorMessage);
            }

            return result.Result == SaveResult.Successful;
        }

        public override void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
        {
            var rdsd = RDMSBusinessHelper.ToDataSourceSettingsEntity(dataSourceSettings);

            Client.SaveDataSourceSettings(rdsd);
        }

        /// <summary>
        /// On add, the server's new ID is written into the passed configuration and returned; on
        /// update, the existing ID is returned. Settings are refreshed in both cases.
        /// </summary>
        public override string SavePasswordTemplate(PasswordConfiguration passwordConfiguration, bool add)
        {
            if (!ServerInfo.SupportsSeparateDataSourceSettingsSavingAPIs)
            {
                return base.SavePasswordTemplate(passwordConfiguration, add);
            }

            if (add)
            {
                passwordConfiguration.ID = Client.CreatePasswordTemplate(passwordConfiguration);
            }
            else
            {
                Client.UpdatePasswordConfiguration(passwordConfiguration);
            }

            ConnectionManager.RefreshDataSourceSettings();

            return passwordConfiguration.ID;
        }

        public override void SavePermissions(IPermissionsProvider permissionsProvider)
        {
            // Older servers keep permissions inside the settings and save them through the base
            // class.
            if (!ServerInfo.SupportsSeparateDataSourceSettingsSavingAPIs)
            {
                base.SavePermissions(permissionsProvider);
                return;
            }

            DataSourcePermissionModel model = new DataSourcePermissionModel();
            model.FillFromPermissions(permissionsProvider.Permissions);
            Client.SavePermissions(model);
        }

        public override void SaveUserRoamingSettings(UserRoamingSettingType settingType, string cacheId, string data)
        {
            // While offline the setting is dropped without being queued.
            if (OfflineManager.IsOffline)
            {
                return;
            }

            var model = new UserRoamingSettingModel { CacheID = cacheId, SettingType = settingType, Setting = data };

            Client.SaveUserRoamingSetting(model);
        }

        public void SetCachePassword(string newPassword)
        {
            cachePassword = StringUtils.ToSecureString(newPassword);
        }

        /// <summary>
        /// Runs with going offline disabled. A user cancel gives an empty message and an unthrown
        /// UserCancelConnectionException, which SelectRepository uses to stay silent; an
        /// RDMSLoginException gives the generic failure text, and any other exception gives its own
        /// message.
        /// </summary>
        public bool TestConnection(out string message, out Exception ex)
        {
            using (new GoOfflineDisabler())
            {
                try
                {
                    TestLoginMode = true;
                    Client.TouchProxy();

                    if (LoggedOn)
                    {
                        message = MsgResources.ConnectionSuccessful;
                        ex = null;
                        return true;
                    }

                    if (Client.UserCanceled)
                    {
                        message = string.Empty;
                        ex = new UserCancelConnectionException();
                        return false;
                    }

                    message = MsgResources.ConnectionFailed;
                    ex = null;
                    return false;
                }
                catch (RDMSLoginException rdmsException)
                {
                    message = MsgResources.ConnectionFailed;
                    ex = rdmsException;
                    return false;
                }
                catch (Exception exception)
                {
                    message = exception.Message;
                    ex = exception;
                    return false;
                }
            }
        }

        public override void UnlockAccessRequest(Guid id)
        {
            Client.UnlockAccessRequest(id);
        }

        public override void UpdateAccessRequestStatus(Guid id, AccessRequestStatus status)
        {
            Client.UpdateAccessRequestStatus(id, status);
        }

        /// <summary>
        /// Private vaults on this data source get no local security provider.
        /// </summary>
        internal override ISecurityProvider CreateDefaultPrivateVaultSecurityProvider(string defaultPassphrase)
        {
            return new NoSecurityProvider();
        }

        protected override AttachmentSubDataSource CreateAttachmentSubDataSource() => new RDMSAttachmentSubDataSource();
        protected override HandbookSubDataSource CreateHandbookSubDataSource() => new RDMSHandbookSubDataSource();
        protected override InformationSubDataSource CreateInformationSubDataSource() => new RDMSInformationSubDataSource();
        protected override LogSubDataSource CreateLogSubDataSource() => new RDMSLogSubDataSource();
        protected override SecuritySubDataSource CreateSecuritySubDataSource() => new RDMSSecuritySubDataSource();
        protected override StateSubDataSource CreateStateSubDataSource() => new RDMSStateSubDataSource();
        protected override TodoSubDataSource CreateTodoSubDataSource() => new RDMSTodoSubDataSource();

        protected override BaseResultEntity SaveLicense(DataSourceLicense[] licenses)
        {
            return Client.SaveLicenses(licenses);
        }

        /// <summary>
        /// These stopwatches time each phase of connection loading; MultiThreadedStopwatch adds " -
        /// multi-threaded" to the name when multi-threaded loading is on, for example "Decrypt -
        /// multi-threaded".
        /// </summary>
        private static DebugStopwatch DataSourceSettingsStopwatch()
        {
            return DebugStopwatchManager.Create(@"this.dataSourceSettingsConnectionData");
        }

        private static DebugStopwatch DecryptStopwatch(DebugStopwatch parent)
        {
            return MultiThreadedStopwatch("Decrypt", parent);
        }

        private static DebugStopwatch DeserializeStopwatch(DebugStopwatch parent)
        {
            return MultiThreadedStopwatch("LoadObjectFromString", parent);
        }

        /// <summary>
        /// The key is the prefix, the data source ID, and the expiration date as eight digits of
        /// year, month and day. An existing entry is returned first; otherwise, when allowEmpty is
        /// false, any entries for the same ID with other dates are removed and a fresh entry is
        /// added and returned.
        /// </summary>
        private static IgnoredSystemMessageInfo FindIgnoredSystemMessageInfo(string dbID, DateTime expirationDate, bool allowEmpty)
        {
            string dbIDKey = POPUP_LICENSE_EXPIRATION + dbID + expirationDate.ToString("yyyyMMdd");

            foreach (IgnoredSystemMessageInfo ignoredSystemMessageInfo in OptionManager.OptionExtension.IgnoredSystemMessageList.Where((IgnoredSystemMessageInfo ignoredSystemMessageInfo) => ignoredSystemMessageInfo.DBID == dbIDKey))
            {
                return ignoredSystemMessageInfo;
            }

            if (allowEmpty)
            {
                return null;
            }

            OptionManager.OptionExtension.IgnoredSystemMessageList.RemoveAll(x => x.DBID.StartsWith(POPUP_LICENSE_EXPIRATION + dbID));

            var message = new IgnoredSystemMessageInfo(dbIDKey);

            OptionManager.OptionExtension.IgnoredSystemMessageList.Add(message);


            return message;
        }

        private static DebugStopwatch ForeachStopwatch()
        {
            return DebugStopwatchManager.Create(@"ConnectionInfos.Foreach");
        }

        private static DebugStopwatch GetConnectionsStopwatch()
        {
            return DebugStopwatchManager.Create(@"RDMS.GetConnections");
        }

        /// <summary>
        /// Recursive, so the depth of the call stack equals the depth of the tree; a null node ends
        /// the walk.
        /// </summary>
        private static void InitializeCredentialTreeParents(EntrySummary current)
        {
            if (current == null)
            {
                return;
            }

            foreach (EntrySummary child in current.Children)
            {
                child.Parent = current;
                InitializeCredentialTreeParents(child);
            }
        }

        /// <summary>
        /// Password's getter and setter must use the same value here for a stored SafePassword to
        /// read back.
        /// </summary>
        private static string Key()
        {
            return "{82830764-E3D3-4ae1-8CDC-CF4FAD266642}";
        }

        /// <summary>
        /// Logs only when multi-threaded loading is on, Profiler3 debugging is active and the bulk
        /// pass produced no connection. The sample is Data, else Value, else "&lt;empty/&gt;", cut
        /// to 20 characters plus "..."; a 25-character value shows its first 20. The message says
        /// "decrypt" when Data is empty, otherwise "deserialize".
        /// </summary>
        private static void LogDecryptAndDesrializeConnections(Guid id, DatabaseConnectionInformation databaseConnectionInformation, DebugStopwatch logStopwatch)
        {
            logStopwatch.Run();

            if (RunMultiThreaded && OptionManager.Options.IsDebugLevel(DebugLevel.Profiler3) && databaseConnectionInformation.Connection == null)
            {
                var dataString = databaseConnectionInformation.Data;

                if (string.IsNullOrEmpty(dataString))
                {
                    dataString = databaseConnectionInformation.Value;

                    if (string.IsNullOrEmpty(dataString))
                    {
                        dataString = "<empty/>";
                    }
                }

                dataString = dataString.Length < 20 ? dataString : dataString.Substring(0, 20) + "...";

                LogManager.LogDebug($"Connection [ID:{id}] did not multi-thread {(string.IsNullOrEmpty(databaseConnectionInformation.Data) ? "decrypt" : "deserialize")} [Data:{dataString}]", DebugLevel.Profiler3);
            }

            logStopwatch.Pause();
        }

        /// <summary>
        /// Connections with any action other than Update or Remove appear in neither count.
        /// </summary>
        private static void LogGetConnections(List<Connection> result)
        {
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Fetched {0} sessions", result.Count(s => s.IntelligentCacheAction == IntelligentCacheAction.Update)), DebugLevel.Profiler);
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Fetched {0} removed sessions", result.Count(s => s.IntelligentCacheAction == IntelligentCacheAction.Remove)), DebugLevel.Profiler);
        }

        private static DebugStopwatch LogStopwatch(DebugStopwatch parent)
        {
            return MultiThreadedStopwatch("Log", parent);
        }

        private static DebugStopwatch MultiThreadedStopwatch(string name, DebugStopwatch parent)
        {
            return DebugStopwatchManager.Create(name + (RunMultiThreaded ? " - multi-threaded" : string.Empty), parent, false, false);
        }

        /// <summary>
        /// The repository ID falls back to the engine's when the connection info has none. The
        /// server's Data goes into Value, and Object keeps the wrapper so results can be matched
        /// back after the bulk decrypt.
        /// </summary>
        private static DatabaseConnectionInformation ToDatabaseConnectionInformation(ConnectionInfoThread c, ConnectionEngine engine)
        {
            var databaseConnectionInformation = new DatabaseConnectionInformation();

            databaseConnectionInformation.ConnectionID = c.ConnectionInfo.ID;
            databaseConnectionInformation.RepositoryID = c.ConnectionInfo.RepositoryID?.ToString() ?? engine.RepositoryID;
            databaseConnectionInformation.Value = c.ConnectionInfo.Data;
            databaseConnectionInformation.Object = c;
            databaseConnectionInformation.SecurityGroup = c.ConnectionInfo.SecurityGroup;
            databaseConnectionInformation.AttachmentCount = c.ConnectionInfo.AttachmentCount;
            databaseConnectionInformation.AttachmentPrivateCount = c.ConnectionInfo.AttachmentPrivateCount;
            databaseConnectionInformation.TodoOpenCount = c.ConnectionInfo.TodoOpenCount;
            databaseConnectionInformation.HandbookCount = c.ConnectionInfo.HandbookCount;
            databaseConnectionInformation.Engine = engine;
            databaseConnectionInformation.IntelligentCacheAction = c.ConnectionInfo.IntelligentCacheAction;

            return databaseConnectionInformation;
        }

        /// <summary>
        /// A null entity, an empty settings string or a load that yields null all give new default
        /// settings; virtual groups are always switched off in the result.
        /// </summary>
        private static DataSourceSettings ToDataSourceSettings(DataSourceSettingsEntity dataSourceSettings)
        {
            if (dataSourceSettings == null)
            {
                return new DataSourceSettings();
            }

            DataSourceSettings settings = null;

            if (!string.IsNullOrEmpty(dataSourceSettings.Settings))
            {
                settings = SerializationManager.LoadObjectFromString<DataSourceSettings>(dataSourceSettings.Settings, false);
            }

            if (settings == null)
            {
                settings = new DataSourceSettings();
            }

            settings.AllowVirtualGroups = false;

            return settings;
        }

        /// <summary>
        /// Without Windows authentication the hash comes from the password; with it, from the
        /// account's SID string, falling back to the password when the identity has no SID.
        /// </summary>
        private string CreateOfflineHash(string password)
        {
            if (!UseWindowsAuthentication)
            {
                return UnsafeEncryptionManager.CreateHash(password);
            }

            WindowsIdentity identity = WindowsIdentity.GetCurrent();

            if (identity.User != null)
            {
                return UnsafeEncryptionManager.CreateHash(identity.User.Value);
            }

            return UnsafeEncryptionManager.CreateHash(password);
        }

        /// <summary>
        /// All entries are first decrypted and deserialized in one bulk call; then each entry has
        /// its result copied back, is retried one at a time if needed, and is overlaid with the
        /// server's metadata.
        /// </summary>
        private void DecryptAndDesrializeConnections(List<ConnectionInfoThread> connectionInfos, List<Connection> result)
        {
            ProfileLoadDetails(connectionInfos);

            using (var foreachStopwatch = ForeachStopwatch())
            using (var deserializeStopwatch = DeserializeStopwatch(foreachStopwatch))
            using (var decryptStopwatch = DecryptStopwatch(foreachStopwatch))
            using (var logStopwatch = LogStopwatch(foreachStopwatch))
            {
                var engine = Engine;
                var informations = connectionInfos.Select(c => ToDatabaseConnectionInformation(c, engine)).ToList();

                DatabaseConnectionInformation.DecryptAndDeserializeData(this, informations);

                foreach (var information in informations)
                {
                    var thread = (ConnectionInfoThread)information.Object;
                    thread.Connection = information.Connection;

                    var connectionInfo = thread.ConnectionInfo;

                    // A removal with no data becomes a stub built from the metadata, so the cache
                    // can drop the entry without decrypting anything.
                    if (string.IsNullOrEmpty(information.Data) && connectionInfo.IntelligentCacheAction == IntelligentCacheAction.Remove)
                    {
                        var removed = new Connection
                        {
                            ID = connectionInfo.ID,
                            SecurityGroup = connectionInfo.SecurityGroup,
                            Name = connectionInfo.MetaData.Name,
                            Group = connectionInfo.MetaData.Group,
                            ConnectionType = connectionInfo.MetaData.ConnectionType,
                            IsPrivate = connectionInfo.IsPrivate
                        };

                        // A stub with no repository gets the default repository ID, whereas a
                        // regular connection with none gets a null RepositoryID below.
                        removed.RepositoryID = connectionInfo.RepositoryID.HasValue ? connectionInfo.RepositoryID.ToString() : RepositoryManager.DefaultRepositoryIDString;
                        removed.IntelligentCacheAction = connectionInfo.IntelligentCacheAction;

                        result.Add(removed);
                        continue;
                    }

                    LogDecryptAndDesrializeConnections(connectionInfo.ID, information, logStopwatch);

                    // Entries that still have no connection after the retry are skipped and left
                    // out of the result.
                    if (!VerifyDecryptAndDesrializeConnections(thread, deserializeStopwatch, decryptStopwatch, logStopwatch))
                    {
                        continue;
                    }

                    var connection = thread.Connection;

                    if (connection == null)
                    {
                        continue;
                    }

                    connection.ID = connectionInfo.ID;
                    connection.SecurityGroup = connectionInfo.SecurityGroup;

                    // Name and group from the metadata replace the deserialized values only when
                    // they are non-empty.
                    if (!string.IsNullOrEmpty(connectionInfo.MetaData.Name))
                    {
                        connection.Name = connectionInfo.MetaData.Name;
                    }

                    if (!string.IsNullOrEmpty(connectionInfo.MetaData.Group))
                    {
                        connection.Group = connectionInfo.MetaData.Group;
                    }

                    connection.IntelligentCacheAction = connectionInfo.IntelligentCacheAction;
                    connection.IsPrivate = connectionInfo.IsPrivate;
                    connection.RepositoryID = connectionInfo.RepositoryID?.ToString();

                    result.Add(connection);
                }

                // Only when profiling load details and the counts differ: logs the IDs of removal
                // entries that have no match in the result.
                if (ProfileManager.IsProfilerLevel(ProfilerLevel.LoadDetails) && result.Count != connectionInfos.Count)
                {
                    connectionInfos
                        .Where(c => c.ConnectionInfo.IntelligentCacheAction == IntelligentCacheAction.Remove && result.All(r => r.ID != c.ConnectionInfo.ID))
                        .ToArray()
                        .ForEach(failed => ProfileManager.LogDebug(string.Format("Failed {0}", failed.ConnectionInfo.ID), ProfilerLevel.LoadDetails, true));
                }
            }
        }

        private void EnsureServerIsSupported()
        {
            var minimalVersion = new Version(4, 7);

            if (!string.IsNullOrEmpty(ServerVersion) && new Version(ServerVersion) >= minimalVersion)
            {
                return;
            }

            UIManager.ShowWarningMessage(string.Format(MsgResources.YourDaldevelServerXIsNoLongerSupportedTheMinimalSupportedVersionIsY, ServerVersion, minimalVersion));
        }

        /// <summary>
        /// A null list yields an empty result. Wrappers are cleared after conversion, while the
        /// connections themselves stay in the returned list.
        /// </summary>
        private List<Connection> ExtractConnectionFromConnectionInfo(ConnectionInfoEntity[] connectionInfos)
        {
            if (connectionInfos == null)
            {
                return new List<Connection>();
            }

            List<ConnectionInfoThread> threads;

            using (DataSourceSettingsStopwatch())
            {
                threads = connectionInfos.Select(c => new ConnectionInfoThread { ConnectionInfo = c }).ToList();
            }

            var result = new List<Connection>();

            DecryptAndDesrializeConnections(threads, result);

            threads.ForEach(t => t.Dispose());

            return result;
        }

        /// <summary>
        /// Skipped when server info is already cached or no server is set. Errors from the fetch
        /// are not caught here, and failed info is not cached.
        /// </summary>
        private void ForceLoadServerInfo()
        {
            if (cachedServerInfo != null)
            {
                return;
            }

            if (string.IsNullOrEmpty(Server))
            {
                return;
            }

            var serverInfo = Client.GetServerInformation();

            if (serverInfo == null)
            {
                return;
            }

            if (!serverInfo.Failed)
            {
                cachedServerInfo = serverInfo;
            }
        }

        /// <summary>
        /// The current Windows account name is used only when Windows authentication is on and the
        /// identity is authenticated; otherwise the name from the last login, then the configured
        /// UserName, raw or with variables expanded.
        /// </summary>
        private string GetResolvedUserName(bool expandVariable = true, bool isOffline = false)
        {
            if (UseWindowsAuthentication)
            {
                var identity = WindowsIdentity.GetCurrent();

                if (identity.IsAuthenticated)
                {
                    return GetResolvedIdentityName(identity, isOffline);
                }
            }

            if (!string.IsNullOrEmpty(LoggedUserName))
            {
                return LoggedUserName;
            }

            if (!expandVariable)
            {
                return UserName;
            }

            return VariableManager.ExpandVariables(UserName);
        }

        /// <summary>
        /// When the server answered but lacks OAuth support, login is refused with a user-cancel
        /// exception; when the server info failed, the attempt goes ahead. A stored refresh token
        /// is looked up when none is held.
        /// </summary>
        private ServerLoginResult LoginOAuth(string username)
        {
            var serverInfo = ServerInfo;

            if (!serverInfo.Failed && !serverInfo.SupportsOAuthAuthentication)
            {
                UIManager.ShowErrorMessage(string.Format(MsgResources.DataSourceMaximalVersionCheckFailed, "2021.2.28.0", string.IsNullOrEmpty(Name) ? Server : Name));
                throw new UserCancelConnectionException();
            }

            oauthConnector = new DVLSOauthConnector(Client.GetWebClient());

            if (string.IsNullOrEmpty(OAuthRefreshToken))
            {
                OAuthRefreshToken = DaldevelServerManager.GetRefreshToken(Server, username);
            }

            // When the connector login fails, LoginInfo keeps its previous value, which after a
            // Logoff is null, so the result is Failed.
            if (oauthConnector.Login(OAuthRefreshToken, username, UseWindowsAuthentication))
            {
                OAuthRefreshToken = oauthConnector.RefreshToken;
                LoginInfo = LoginResponseTreatment();

                // Only the authenticator and email two-factor states are handled here; other
                // two-factor states are returned to the caller as they are, and the refresh token
                // is cleared.
                if (LoginInfo?.Result == ServerLoginResult.TwoFactorRequired || LoginInfo?.Result == ServerLoginResult.TwoFactorEmailRequired)
                {
                    LoginInfo = LoginTwoFactor(LoginInfo);
                }

                if (LoginInfo != null && LoginInfo.Result == ServerLoginResult.Success)
                {
                    DaldevelServerManager.AddRefreshToken(Server, username, OAuthRefreshToken);
                    // Success is processed with the server's display name for the user and no
                    // password, so cachePassword is set from null.
                    ProcessLoginResult(LoginInfo.User.Display, null, false, false);
                    IsLogged = true;
                }
                else
                {
                    OAuthRefreshToken = string.Empty;
                }
            }

            if (LoginInfo == null)
            {
                return ServerLoginResult.Failed;
            }

            // Set whenever LoginInfo exists, even after a failed result; with Windows
            // authentication it is the resolved account name.
            OfflineEngine.OfflineUserName = UseWindowsAuthentication ? GetResolvedUserName(true, true) : username;

            return LoginInfo.Result;
        }

        /// <summary>
        /// Asks the user for the second factor the server wants, through the descriptor of the
        /// kind the user's record names, and has the server check it: the sign-in goes on only
        /// when the server accepts it.
        /// </summary>
        private RDMSLoginInfo LoginTwoFactor(RDMSLoginInfo loginInfo)
        {
            var userID = loginInfo.User.ID;
            // Select is lazy, so FirstOrDefault stops after the first descriptor type that returns
            // an entity, and later types are never asked of the server.
            var entity = TwoFactorService.Descriptors.Select(d => GetBaseUserTwoFactorEntity(userID, d.AuthenticationType)).FirstOrDefault(e => e != null);
            var descriptor = entity == null ? null : TwoFactorService.Find(entity.TwoFactorAuthenticationType);

            if (descriptor == null)
            {
                return loginInfo;
            }

            var info = new TwoFactorInfo();
            (descriptor as AzureMFATwoFactorDescriptor)?.Initialize(entity.AccountName);
            // The email descriptor is set up with the user ID as a string, every other one with
            // the account name; configuring later is turned off so the user must complete the
            // factor now.
            descriptor.InitializeServerMode(descriptor is EmailTwoFactorDescriptor ? userID.ToString() : entity.AccountName, info, Security);
            descriptor.CanConfigureLater = false;

            if (descriptor.Configure(info, Security, userID))
            {
                // The passcode prompt appears only when Configure left ValidationCode unset.
                info.ValidationCode ??= UIService.ShowTextFieldDialog(descriptor.Name, string.Empty, UIResources.lblPasscode);

                if (Client.ValidateTwoFactor(info))
                {
                    return LoginResponseTreatment();
                }
            }

            // Returning the original info keeps the two-factor result, so LoginOAuth clears the
            // refresh token and the login ends unsuccessfully.
            UIManager.ShowErrorMessage(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials);
            return loginInfo;
        }

        /// <summary>
        /// Shows a wait indicator, hidden again in all cases. Returns null when the server does not
        /// support OAuth, and turns any error into ServerNotResponding, except an HTTP 401 reply,
        /// which becomes InvalidCredentials.
        /// </summary>
        private RDMSLoginInfo LoginResponseTreatment()
        {
            UIManager.ShowWaitProgress(MsgResources.AuthenticationInProgress);

            RDMSLoginInfo loginInfo = null;

            try
            {
                if (ServerInfo.SupportsOAuthAuthentication)
                {
                    loginInfo = Client.GetLoginInfo();
                }
            }
            catch (Exception ex)
            {
                loginInfo = new RDMSLoginInfo { Result = ServerLoginResult.ServerNotResponding, ErrorMessage = ex.GetAllMessages() };

                if (ex is WebException webException && webException.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    loginInfo.Result = ServerLoginResult.InvalidCredentials;
                }
            }
            finally
            {
                UIManager.HideWaitProgress();
            }

            return loginInfo;
        }

        /// <summary>
        /// IsLogged false also stops the keep-alive, and clearing the credential cache drops stored
        /// refresh tokens before the message appears.
        /// </summary>
        private void ProcessInvalidLogin(Exception ex)
        {
            IsLogged = false;
            ResetCredentialCache();
            UIManager.ShowErrorMessage(ex.Message);
        }

        /// <summary>
        /// Nothing happens after a user cancel or when already logged in. A missing LoginInfo
        /// counts as Success while offline and as Failed otherwise.
        /// </summary>
        private void ProcessLoginResult(string userName, string password, bool rememberUsername, bool rememberPassword)
        {
            if (LoginInfo == null)
            {
                LoginInfo = new RDMSLoginInfo(IsOffline ? ServerLoginResult.Success : ServerLoginResult.Failed);
            }

            if (Client.UserCanceled)
            {
                return;
            }

            if (IsLogged)
            {
                return;
            }

            Exception loginException;

            switch (LoginInfo.Result)
            {
                case ServerLoginResult.Success:
                case ServerLoginResult.GracePeriod:
                case ServerLoginResult.TwoFactorRequired:
                case ServerLoginResult.TwoFactorConfigurationRequired:
                case ServerLoginResult.TwoFactorEmailRequired:
                case ServerLoginResult.TwoFactorSMSRequired:
                    // The two-factor states record the user name and password but do not set
                    // IsLogged; only Success and GracePeriod do.
                    IsLogged = LoginInfo.Result == ServerLoginResult.Success || LoginInfo.Result == ServerLoginResult.GracePeriod;
                    LoggedUserName = userName;
                    SetCachePassword(password);

                    var saveOptions = false;

                    if (rememberUsername)
                    {
                        UserName = userName;
                        saveOptions = true;
                    }

                    if (rememberPassword)
                    {
                        this.Password = password;
                        saveOptions = true;
                    }

                    // Options are saved only when a user name or password was meant to be
                    // remembered.
                    if (saveOptions)
                    {
                        OptionManager.SaveOptions(false);
                    }

                    if (LoginInfo.Result == ServerLoginResult.GracePeriod)
                    {
                        UIManager.ShowMessage(MsgResources.YourRemoteDesktopManagerServerSubscriptionIsExpiredYouAreInGracePeriod);
                    }
                    else
                    {
                        ShowPopupLicenseExpiration(LoginInfo.ServerExpiration, ID.ToString());
                    }

                    // Registers this data source's session with the logged user name and cached
                    // password, then warns if the server is older than the supported minimum.
                    DataSourceManager.AddSessionState(new DataSourceSessionState(ID.ToString(), LoggedUserName, string.Empty, cachePassword));
                    EnsureServerIsSupported();
                    return;

                // For each of these account and subscription errors, the server's text is used
                // when present, the credentials are cleared, the login is marked as cancelled and
                // the exception is thrown.
                case ServerLoginResult.SubscriptionExpired:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.YourRemoteDesktopManagerServerSubscriptionIsExpired : LoginInfo.ErrorMessage);
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    throw loginException;

                case ServerLoginResult.InvalidSubscription:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.TheCurrentDataSourceSubscriptionIsInvalid : LoginInfo.ErrorMessage);
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    throw loginException;

                case ServerLoginResult.UserDisabled:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.TheUserIsDisabled : LoginInfo.ErrorMessage);
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    throw loginException;

                case ServerLoginResult.UserNotApproved:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.RDMSUserIsNotApproved : LoginInfo.ErrorMessage);
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    throw loginException;

                case ServerLoginResult.UserLocked:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.TheUserIsLocked : LoginInfo.ErrorMessage);
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    throw loginException;

                case ServerLoginResult.TwoFactorCannotConfigureEmail:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.RDMSTwoFactorYouCantConfigureEmail : LoginInfo.ErrorMessage);
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    throw loginException;

                case ServerLoginResult.TwoFactorCannotConfigureSMS:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.RDMSTwoFactorYouCantConfigureSMS : LoginInfo.ErrorMessage);
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    throw loginException;

                // Marks the login cancelled and returns without throwing, leaving LoginInfo.Result
                // as the caller's answer; the access-refused case below does the same.
                case ServerLoginResult.TwoFactorNotAllowedClientSide:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.RDMSTwoFactorActivatedNotAllowedClientSide : LoginInfo.ErrorMessage);
                    Client.UserCanceled = true;
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    return;

                // Throws TryGoOfflineException without clearing credentials, with the server's
                // error after a blank line when there is one.
                case ServerLoginResult.ServerNotResponding:
                    var notRespondingMessage = MsgResources.DVLSNotResponding;

                    if (!string.IsNullOrEmpty(LoginInfo.ErrorMessage))
                    {
                        notRespondingMessage = notRespondingMessage + Environment.NewLine + Environment.NewLine + LoginInfo.ErrorMessage;
                    }

                    throw new TryGoOfflineException(notRespondingMessage);

                case ServerLoginResult.AccessRefused:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.AccessToTheDataSourceRefusedPleaseContactYourAdministrator : LoginInfo.ErrorMessage);
                    Client.UserCanceled = true;
                    ProcessInvalidLogin(loginException);
                    UserCancelled = true;
                    return;

                // Any other result, such as invalid credentials, clears the credentials and throws
                // without marking the login as cancelled.
                default:
                    loginException = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials : LoginInfo.ErrorMessage);
                    ProcessInvalidLogin(loginException);
                    throw loginException;
            }
        }

        /// <summary>
        /// Counts entries in the global template repository apart from the rest, and groups the
        /// others by connection type, root first and then by type name. For example, one root, four
        /// of one type and two templates log a total of 7.
        /// </summary>
        private void ProfileLoadDetails(List<ConnectionInfoThread> connectionInfos)
        {
            if (!ProfileManager.IsProfilerLevel(ProfilerLevel.LoadDetails))
            {
                return;
            }

            var templateId = RepositoryManager.GlobalRepositoryID.ToString();

            var templateCount = connectionInfos.Count(t => string.Equals(t.ConnectionInfo?.RepositoryID?.ToString(), templateId, StringComparison.InvariantCultureIgnoreCase));

            var groups = connectionInfos
                .Where(t => !string.Equals(t.ConnectionInfo?.RepositoryID?.ToString(), templateId, StringComparison.InvariantCultureIgnoreCase))
                .GroupBy(t => t.ConnectionInfo.MetaData.ConnectionType)
                .OrderBy(g => g.Key == ConnectionType.RootConnection ? 0 : 1)
                .ThenBy(g => g.Key.ToString())
                .ToList();

            if (!groups.Any() && templateCount <= 0)
            {
                return;
            }

            ProfileManager.LogDebug("Connection Types", ProfilerLevel.LoadDetails, true);

            var total = 0;

            foreach (var group in groups)
            {
                var count = group.Count();
                total += count;

                if (group.Key == ConnectionType.RootConnection)
                {
                    ProfileManager.LogDebug(string.Format("    {0} : {1} [{2}]", group.Key, count, group.First().ConnectionInfo.ID), ProfilerLevel.LoadDetails, true);
                }
                else
                {
                    ProfileManager.LogDebug(string.Format("    {0} : {1}", group.Key, count), ProfilerLevel.LoadDetails, true);
                }
            }

            if (templateCount > 0)
            {
                ProfileManager.LogDebug(string.Format("    Templates* : {0}", templateCount), ProfilerLevel.LoadDetails, true);
            }

            ProfileManager.LogDebug(string.Format("Total: {0}", total + templateCount), ProfilerLevel.LoadDetails, true);
        }

        /// <summary>
        /// Shown to nobody when set to Never, and only to administrators when set to
        /// Administrators; &amp;&amp; binds tighter than ||, so the check reads Never or
        /// (Administrators and not an administrator).
        /// </summary>
        private void ShowPopupLicenseExpiration(DateTime? expirationDate, string dbID)
        {
            if (PopupLicenseExpiration == PopupLicenseExpirationType.Never || PopupLicenseExpiration == PopupLicenseExpirationType.Administrators && !SecurityManager.IsAdministrator)
            {
                return;
            }

            if (!expirationDate.HasValue)
            {
                return;
            }

            // Only whole calendar days count, so a licence expiring in 7 days is shown and one in
            // 8 is not; already expired dates give a negative count and are shown too.
            var remaining = expirationDate.Value.Date - DateTime.Now.Date;

            if (remaining.Days > 7)
            {
                return;
            }

            var ignoredMessage = FindIgnoredSystemMessageInfo(dbID, expirationDate.Value, true);
            var hash = UnsafeEncryptionUtils.CreateSHAHash(dbID + expirationDate.Value.ToString("yyyMMdd"));

            // A stored hash equal to the one for this ID and date means the user chose not to be
            // reminded about this expiration.
            if (ignoredMessage != null && ignoredMessage.Message == hash)
            {
                return;
            }

            if (!ShowWillExpireMessage(remaining))
            {
                return;
            }

            // The entry is recorded only when the user ticked the option not to show the message
            // again.
            ignoredMessage = FindIgnoredSystemMessageInfo(dbID, expirationDate.Value, false);
            ignoredMessage.Message = hash;
        }

        /// <summary>
        /// Returns true when Windows authentication is not used. Otherwise the server's flag
        /// decides, and an unreachable server throws TryGoOfflineException carrying its error, or a
        /// generic message when there is none.
        /// </summary>
        private bool ValidateUseWindowsAuthentication()
        {
            if (!UseWindowsAuthentication)
            {
                return true;
            }

            var serverInfo = ServerInfo;

            if (serverInfo.Failed)
            {
                throw new TryGoOfflineException(serverInfo.Exception?.Message ?? MsgResources.UnableToReachServer, serverInfo.Exception);
            }

            return serverInfo.WindowsAuthenticationEnabled;
        }

        /// <summary>
        /// With multi-threaded loading on and a connection already made, nothing more is done;
        /// otherwise the entry is decrypted and deserialized again on its own, giving false when
        /// decryption yields no data or no connection results.
        /// </summary>
        private bool VerifyDecryptAndDesrializeConnections(ConnectionInfoThread connectionInfoThread, DebugStopwatch deserializeStopwatch, DebugStopwatch decryptStopwatch, DebugStopwatch logStopwatch)
        {
            if (RunMultiThreaded && connectionInfoThread.Connection != null)
            {
                return true;
            }

            // Retry messages are logged only at Profiler3 and only when the bulk pass had produced
            // nothing for this entry.
            var logRetry = connectionInfoThread.Connection == null && OptionManager.Options.IsDebugLevel(DebugLevel.Profiler3);

            var information = ToDatabaseConnectionInformation(connectionInfoThread, Engine);

            decryptStopwatch.Run();
            information.DecryptData(this, false);
            decryptStopwatch.Pause();

            if (logRetry)
            {
                logStopwatch.Run();
                LogManager.LogDebug($"Decrypt trying again... {(string.IsNullOrEmpty(information.Data) ? "failed" : "worked")}", DebugLevel.Profiler3);
                logStopwatch.Pause();
            }

            if (string.IsNullOrEmpty(information.Data))
            {
                return false;
            }

            deserializeStopwatch.Run();
            information.DeserializeData(false);
            ((ConnectionInfoThread)information.Object).Connection = information.Connection;
            deserializeStopwatch.Pause();

            if (logRetry)
            {
                logStopwatch.Run();
                LogManager.LogDebug($"Deserialize trying again... {(connectionInfoThread.Connection == null ? "failed" : "worked")}", DebugLevel.Profiler3);
                logStopwatch.Pause();
            }

            return connectionInfoThread.Connection != null;
        }

        /// <summary>
        /// Pairs a server connection info with its resulting Connection during loading; Dispose
        /// only drops both references, and ExtractConnectionFromConnectionInfo calls it by name.
        /// </summary>
        private class ConnectionInfoThread
        {
            public Connection Connection { get; set; }
            public ConnectionInfoEntity ConnectionInfo { get; set; }

            public void Dispose()
            {
                ConnectionInfo = null;
                Connection = null;
            }
        }

        /// <summary>
        /// Adapts the server permission model to IPermissionsProvider; each read of Permissions
        /// builds a new array, and each write replaces the model.
        /// </summary>
        private class PermissionProvider : IPermissionsProvider
        {
            public PermissionProvider(DataSourcePermissionModel model)
            {
                Model = model;
            }

            public DataSourcePermission[] Permissions
            {
                get => Model.ToArray();
                set
                {
                    Model = new DataSourcePermissionModel();
                    Model.FillFromPermissions(value);
                }
            }

            private DataSourcePermissionModel Model { get; set; }

            /// <summary>
            /// A right with no entry reads as Inherit with null roles.
            /// </summary>
            public PermissionDataSourceSecurityRoleInfo GetPermissions(SecurityRoleDataSourceRight right)
            {
                var permission = this.Permissions.FirstOrDefault(p => p.Right == right);

                return new PermissionDataSourceSecurityRoleInfo(right)
                {
                    Override = permission?.Override ?? SecurityRoleOverride.Inherit,
                    Roles = permission?.Roles
                };
            }

            /// <summary>
            /// Null is ignored. Disable with no roles is stored as Inherit, and any entries for the
            /// same right are replaced by the new one.
            /// </summary>
            public void SetPermissions(PermissionDataSourceSecurityRoleInfo roleInfo)
            {
                if (roleInfo == null)
                {
                    return;
                }

                if (roleInfo.Override == SecurityRoleOverride.Disable && roleInfo.Roles.IsEmpty())
                {
                    roleInfo.Override = SecurityRoleOverride.Inherit;
                }

                var list = new List<DataSourcePermission>(this.Permissions.Where(p => p.Right != roleInfo.Right))
                {
                    roleInfo.ToPermission()
                };

                this.Permissions = list.ToArray();
            }
        }
    }
}
