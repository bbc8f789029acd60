using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Interfaces;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using DaldevelImage = Daldevel.Drawing.Image;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A place where entries are kept. Its persisted settings are saved in the sensitive options;
    /// the entries it holds are read into its <see cref="Engine"/>.
    /// </summary>
    [Serializable]
    public abstract class BaseConnectionDataSource : IDisposable
    {
        private ConnectionEngine engine;

        protected BaseConnectionDataSource()
        {
            this.ID = Guid.NewGuid();
            this.Name = string.Empty;
        }

        public Guid ID { get; set; }

        public string Name { get; set; }

        [XmlIgnore]
        public abstract DataSourceType DataSourceType { get; }

        /// <summary>
        /// The entries of this data source, read by <see cref="ConnectionEngine.Load"/>.
        /// </summary>
        [XmlIgnore]
        public ConnectionEngine Engine => this.engine ??= new ConnectionEngine(this);

        [XmlIgnore]
        public virtual bool IsLogged { get; set; }

        [XmlIgnore]
        public virtual string RepositoryID { get; set; }

        public virtual bool DeleteConnection(Connection connection)
            => throw new NotSupportedException();

        public virtual void Dispose()
        {
        }

        public virtual Connection[] GetConnections() => Array.Empty<Connection>();

        public virtual void Login()
        {
            this.IsLogged = true;
        }

        public virtual void Logoff(bool resetCredentials = true)
        {
            this.IsLogged = false;
        }

        /// <summary>
        /// Saves the entry; true when it was new.
        /// </summary>
        public virtual bool? SaveConnection(Connection connection)
            => throw new NotSupportedException();

        /// <summary>
        /// The cache mark of the entries last read from the server; protected so a private vault
        /// can keep its own.
        /// </summary>
        protected string connectionCacheId;

        private AttachmentSubDataSource attachment;
        private ConnectionOverrideSubDataSource connectionOverride;
        private HandbookSubDataSource handbook;
        private InformationSubDataSource information;
        private LogSubDataSource log;
        private MRUSubDataSource mru;
        private OfflineSubDataSource offline;
        private BaseOfflineEngine offlineEngine;
        private PasswordHistorySubDataSource passwordHistory;
        private SecuritySubDataSource security;
        private StateSubDataSource state;
        private TodoSubDataSource todo;

        [XmlIgnore]
        public virtual bool AllowDataSourceSettingsHistory => false;

        [XmlIgnore]
        public virtual bool AllowMaximalVersionForAdmin => false;

        [XmlIgnore]
        public virtual bool AllowMinimalVersionForAdmin => false;

        [XmlIgnore]
        public AttachmentSubDataSource Attachment => this.attachment ??= this.Adopt(this.CreateAttachmentSubDataSource());

        [XmlIgnore]
        public virtual bool BackupEnabled => false;

        /// <summary>
        /// Whether the entries read are kept between loads.
        /// </summary>
        [XmlIgnore]
        public virtual bool CachingEnabled => true;

        [XmlIgnore]
        public string ConnectionCacheID
        {
            get => this.connectionCacheId;
            set => this.connectionCacheId = value;
        }

        /// <summary>
        /// The version of the newest change in the entries last read, 8 bytes.
        /// </summary>
        [XmlIgnore]
        public byte[] ConnectionCacheVersion { get; set; } = new byte[8];

        [XmlIgnore]
        public ConnectionOverrideSubDataSource ConnectionOverride => this.connectionOverride ??= this.Adopt(this.CreateConnectionOverrideSubDataSource());

        /// <summary>
        /// The time now, as the data source counts it.
        /// </summary>
        [XmlIgnore]
        public virtual DateTime CurrentUtcTime => DateTime.UtcNow;

        [XmlIgnore]
        public virtual DaldevelImage DashboardImageLarge => this.ImageLarge;

        [XmlIgnore]
        public virtual DataSourceCategory DataSourceCategory => DataSourceCategory.Local;

        [XmlIgnore]
        public virtual DataSourceUsage DataSourceUsage => DataSourceUsage.Personal;

        /// <summary>
        /// What the data source is, as the list of data sources shows it: its kind, unless the
        /// kind tells more.
        /// </summary>
        [XmlIgnore]
        public virtual string Description => this.TypeName;

        [XmlIgnore]
        public HandbookSubDataSource Handbook => this.handbook ??= this.Adopt(this.CreateHandbookSubDataSource());

        [XmlIgnore]
        public virtual DaldevelImage ImageLarge => null;

        [XmlIgnore]
        public virtual DaldevelImage ImageSmall => null;

        [XmlIgnore]
        public InformationSubDataSource Information => this.information ??= this.Adopt(this.CreateInformationSubDataSource());

        [XmlIgnore]
        public virtual bool IsAccessRequestReady => false;

        [XmlIgnore]
        public virtual bool IsAccessRequestSupported => false;

        [XmlIgnore]
        public virtual bool IsAdvancedDataSource => false;

        [XmlIgnore]
        public virtual bool IsDuplicateFolderRemovalSupported => false;

        /// <summary>
        /// True when the licence of the data source has ended.
        /// </summary>
        [XmlIgnore]
        public virtual bool IsExpired => false;

        [XmlIgnore]
        public virtual bool IsLimitedMode => false;

        /// <summary>
        /// Signed in and not offline.
        /// </summary>
        [XmlIgnore]
        public bool IsLive => this.IsReady && !this.IsOffline;

        /// <summary>
        /// Working from the offline cache.
        /// </summary>
        [XmlIgnore]
        public bool IsOffline { get; set; }

        /// <summary>
        /// Set when a setting that the offline cache depends on was changed.
        /// </summary>
        [XmlIgnore]
        public bool IsOfflineCacheDirty { get; set; }

        [XmlIgnore]
        public virtual bool IsPrivateVaultFavoritesSupported => false;

        [XmlIgnore]
        public virtual bool IsPrivateVaultMigrationSupported => false;

        /// <summary>
        /// Signed in, so its entries can be read.
        /// </summary>
        [XmlIgnore]
        public bool IsReady => this.IsLogged;

        [XmlIgnore]
        public virtual bool IsRootTemplatesSupported => false;

        [XmlIgnore]
        public virtual bool IsServerBackupSupported => false;

        [XmlIgnore]
        public virtual bool IsSystemSettingsPermissionsSupported => false;

        [XmlIgnore]
        public virtual bool IsTwoFactorAvailable => false;

        [XmlIgnore]
        public virtual bool IsTwoFactorLocked => false;

        [XmlIgnore]
        public LogSubDataSource Log => this.log ??= this.Adopt(this.CreateLogSubDataSource());

        [XmlIgnore]
        public virtual bool MasterPasswordEnabled => false;

        [XmlIgnore]
        public MRUSubDataSource MRU => this.mru ??= this.Adopt(this.CreateMRUSubDataSource());

        [XmlIgnore]
        public OfflineSubDataSource Offline => this.offline ??= this.Adopt(this.CreateOfflineSubDataSource());

        /// <summary>
        /// What the data source keeps to be opened offline.
        /// </summary>
        [XmlIgnore]
        public BaseOfflineEngine OfflineEngine => this.offlineEngine ??= new BaseOfflineEngine(this);

        public OfflineMode OfflineMode { get; set; }

        [XmlIgnore]
        public PasswordHistorySubDataSource PasswordHistory => this.passwordHistory ??= this.Adopt(this.CreatePasswordHistorySubDataSource());

        public PingOnlineMethod PingOnlineMethod { get; set; }

        [XmlIgnore]
        public virtual PrivateVaultConnectionType PrivateVaultConnectionTypeDefaultValue => PrivateVaultConnectionType.None;

        /// <summary>
        /// The private vault of the user, opened beside this data source.
        /// </summary>
        [XmlIgnore]
        public BaseConnectionDataSource PrivateVaultDataSource { get; set; }

        /// <summary>
        /// True for the private vault of a user, which signs in through its parent data source.
        /// </summary>
        [XmlIgnore]
        public bool PrivateVaultMode { get; private set; }

        [XmlIgnore]
        public BaseConnectionDataSource PrivateVaultParentDataSource { get; private set; }

        public bool PromptForOfflineMode { get; set; }

        /// <summary>
        /// The vault opened, as the server described it.
        /// </summary>
        [XmlIgnore]
        public RepositoryEntity Repository { get; set; }

        /// <summary>
        /// The application password a script signs in with.
        /// </summary>
        [XmlIgnore]
        public string ScriptingApplicationPassword { get; set; }

        [XmlIgnore]
        public string ScriptingTenantID { get; set; }

        [XmlIgnore]
        public SecuritySubDataSource Security => this.security ??= this.Adopt(this.CreateSecuritySubDataSource());

        public SessionCachingType SessionCachingType { get; set; }

        [XmlIgnore]
        public StateSubDataSource State => this.state ??= this.Adopt(this.CreateStateSubDataSource());

        [XmlIgnore]
        public virtual bool SupportDatabaseDiagnostic => false;

        [XmlIgnore]
        public virtual bool SupportDataSourceInfoHtml => false;

        [XmlIgnore]
        public virtual bool SupportDefaultApplicationAccess => false;

        [XmlIgnore]
        public virtual bool SupportDisablingDefaultTemplateEditing => false;

        [XmlIgnore]
        public virtual bool SupportDocumentationTabVisibility => false;

        [XmlIgnore]
        public virtual bool SupportDynamicRootCreation => true;

        [XmlIgnore]
        public virtual bool SupportEntryExpiringNotification => false;

        [XmlIgnore]
        public virtual bool SupportHandbookPageSummaries => false;

        [XmlIgnore]
        public virtual bool SupportIntelligentCaching => false;

        [XmlIgnore]
        public virtual bool SupportLastUsageLogs => false;

        [XmlIgnore]
        public virtual bool SupportLogOff => false;

        [XmlIgnore]
        public virtual bool SupportMultiVaultSearch => false;

        [XmlIgnore]
        public virtual bool SupportOfflineMode => false;

        [XmlIgnore]
        public virtual bool SupportOtherApplicationsAccess => false;

        [XmlIgnore]
        public virtual bool SupportOverrideConnectionCredentialsWithPAM => false;

        [XmlIgnore]
        public virtual bool SupportPAM => false;

        [XmlIgnore]
        public virtual bool SupportPAMApproval => false;

        [XmlIgnore]
        public virtual bool SupportPingOnline => false;

        [XmlIgnore]
        public virtual bool SupportPrivateVaultRootCreation => true;

        [XmlIgnore]
        public virtual bool SupportRecordingServer => false;

        [XmlIgnore]
        public virtual bool SupportRemoteTRPRecording => false;

        [XmlIgnore]
        public virtual bool SupportRoamingSettings => false;

        [XmlIgnore]
        public virtual bool SupportsChildGroupRename => false;

        [XmlIgnore]
        public virtual bool SupportServerCacheReset => false;

        [XmlIgnore]
        public virtual bool SupportTemplatePermissions => false;

        [XmlIgnore]
        public virtual bool SupportTimeBasedAccess => false;

        [XmlIgnore]
        public virtual bool SupportUserTimeBasedAccess => false;

        [XmlIgnore]
        public virtual string SvgName => string.Empty;

        [XmlIgnore]
        public TodoSubDataSource Todo => this.todo ??= this.Adopt(this.CreateTodoSubDataSource());

        /// <summary>
        /// The name of the kind of data source, as shown to the user.
        /// </summary>
        [XmlIgnore]
        public virtual string TypeName => this.DataSourceType.ToString();

        /// <summary>
        /// Set when the user cancelled the sign-in.
        /// </summary>
        [XmlIgnore]
        public virtual bool UserCancelled { get; set; }

        public virtual void ApproveAccessRequest(Guid id, string message, string authorizedUsername, DateTime? expirationDate)
            => throw new NotSupportedException();

        /// <summary>
        /// Copies the settings of this data source into <paramref name="dataSource"/>.
        /// </summary>
        public virtual void Assign(BaseConnectionDataSource dataSource)
        {
            dataSource.Name = this.Name;
            dataSource.OfflineMode = this.OfflineMode;
            dataSource.PingOnlineMethod = this.PingOnlineMethod;
        }

        public virtual bool CanMigrateDataSource() => false;

        /// <summary>
        /// Forgets the saved credentials.
        /// </summary>
        public virtual void ClearCredentials()
        {
        }

        public virtual void CreateAccessRequest(AccessRequestEntity accessRequest)
            => throw new NotSupportedException();

        /// <summary>
        /// A text report of the data source, for support.
        /// </summary>
        public virtual string CreateDataSourceAnalysis()
        {
            var result = new StringBuilder();
            result.AppendLine("Data source ID:   " + this.ID);
            result.AppendLine("Data source name: " + this.Name);
            result.AppendLine("Data source type: " + this.TypeName);
            result.AppendLine("Entries:          " + this.Engine.Connections.Length);
            return result.ToString();
        }

        public virtual bool DeleteDataSourceSettingHistory(int historyId) => false;

        public virtual void DeletePasswordTemplate(PasswordConfiguration template)
            => throw new NotSupportedException();

        public virtual void DenyAccessRequest(Guid id, string message, string authorizedUserName)
            => throw new NotSupportedException();

        public virtual AccessRequestEntity GetAccessRequest(Guid id) => null;

        public virtual AccessRequestEntity[] GetAccessRequests() => Array.Empty<AccessRequestEntity>();

        public virtual TwoFactorEntity GetBaseUserTwoFactorEntity(Guid userInfoId, TwoFactorAuthenticationType twoFactorAuthenticationType) => null;

        public virtual string GetConnectionCacheID() => string.Empty;

        public virtual Connection[] GetConnectionsWithMultiVaultFilter(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters)
            => throw new NotSupportedException();

        /// <summary>
        /// The kinds of the entries read.
        /// </summary>
        public virtual ConnectionType[] GetConnectionTypes(Guid[] repositoryIDs)
            => this.Engine.Connections.Select(c => c.ConnectionType).Distinct().ToArray();

        public virtual BackupLogEntity[] GetDatabaseBackupLogs(BackupJobEntity backupJobEntity) => Array.Empty<BackupLogEntity>();

        public virtual DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories() => Array.Empty<DataSourceSettingHistoryEntity>();

        public virtual string GetDataSourceSettingHistoryData(int historyID) => null;

        public virtual DataSourceSettings GetDataSourceSettings() => new DataSourceSettings();

        /// <summary>
        /// The settings to edit; the same as <see cref="GetDataSourceSettings"/> unless the data
        /// source keeps them apart.
        /// </summary>
        public virtual DataSourceSettings GetEditDataSourceSettings() => this.GetDataSourceSettings();

        /// <summary>
        /// Facts about the data source added to error reports.
        /// </summary>
        public virtual string GetErrorMessageInformation() => string.Empty;

        public virtual Analytics.EventInfos.DataSource.DataSourceEventInfo GetEventInfo(int numberOfConnections)
            => new Analytics.EventInfos.DataSource.DataSourceEventInfo(this.DataSourceType.ToString(), numberOfConnections, null);

        public virtual IPermissionsProvider GetPermissionsProvider()
            => throw new NotSupportedException();

        public virtual byte[][] GetServerVersions() => Array.Empty<byte[]>();

        public virtual string GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId) => null;

        public virtual bool HasConnectionOverridesChanged() => false;

        public virtual bool HasSecurityChanged() => false;

        /// <summary>
        /// Whether the entries changed since they were read; without a way to know, they did.
        /// </summary>
        public virtual bool HasSessionChanged() => true;

        public virtual bool IsVPNTypeSupported(VPNTypeDescriptors.VPNTypeDescriptor descriptor) => true;

        public virtual void LockAccessRequest(Guid id)
            => throw new NotSupportedException();

        /// <summary>
        /// Brings settings saved by an earlier version up to date.
        /// </summary>
        public virtual void Migrate()
        {
        }

        /// <summary>
        /// Marks the offline cache dirty when a setting it depends on differs from
        /// <paramref name="original"/>.
        /// </summary>
        public virtual void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            if (original == null || original.OfflineMode != this.OfflineMode)
            {
                this.IsOfflineCacheDirty = true;
            }
        }

        public virtual bool PingOnline() => true;

        public virtual void RemoveDuplicateFolders()
            => throw new NotSupportedException();

        /// <summary>
        /// Forgets the cache marks, so the next load reads every entry.
        /// </summary>
        public virtual void ResetConnectionCache()
        {
            this.ConnectionCacheID = null;
            this.ConnectionCacheVersion = new byte[8];
        }

        public virtual void ResetCredentialCache()
        {
        }

        public virtual void ResetServerInfoCache()
        {
        }

        public virtual void ResetUserCache()
        {
        }

        public virtual void SaveConnectionOverrides(string content)
            => throw new NotSupportedException();

        /// <summary>
        /// Saves the entries one by one.
        /// </summary>
        public virtual bool SaveConnections(Connection[] connections)
        {
            connections.ForEach(c => this.SaveConnection(c));
            return true;
        }

        public virtual void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
            => throw new NotSupportedException();

        /// <summary>
        /// Adds or updates a password template; returns its ID.
        /// </summary>
        public virtual string SavePasswordTemplate(PasswordConfiguration passwordConfiguration, bool add)
            => throw new NotSupportedException();

        public virtual void SavePermissions(IPermissionsProvider permissionsProvider)
            => throw new NotSupportedException();

        public virtual void SaveUserRoamingSettings(UserRoamingSettingType settingType, string cacheId, string data)
        {
        }

        /// <summary>
        /// Makes this data source the private vault of <paramref name="parent"/>.
        /// </summary>
        public void SetPrivateVaultMode(BaseConnectionDataSource parent, Guid repositoryID)
        {
            this.PrivateVaultMode = parent != null;
            this.PrivateVaultParentDataSource = parent;
            this.RepositoryID = repositoryID.ToString();
        }

        public virtual void UnlockAccessRequest(Guid id)
            => throw new NotSupportedException();

        public virtual void UpdateAccessRequestStatus(Guid id, AccessRequestStatus status)
            => throw new NotSupportedException();

        /// <summary>
        /// True when <paramref name="version"/> is the version of the entries last read.
        /// </summary>
        public bool VersionEqual(byte[] version)
            => version != null && this.ConnectionCacheVersion != null && version.SequenceEqual(this.ConnectionCacheVersion);

        internal virtual ISecurityProvider CreateDefaultPrivateVaultSecurityProvider(string defaultPassphrase)
            => new NoSecurityProvider();

        protected virtual AttachmentSubDataSource CreateAttachmentSubDataSource() => new AttachmentSubDataSource();

        protected virtual ConnectionOverrideSubDataSource CreateConnectionOverrideSubDataSource() => new ConnectionOverrideSubDataSource();

        protected virtual HandbookSubDataSource CreateHandbookSubDataSource() => new HandbookSubDataSource();

        protected virtual InformationSubDataSource CreateInformationSubDataSource() => new InformationSubDataSource();

        protected virtual LogSubDataSource CreateLogSubDataSource() => new LogSubDataSource();

        protected virtual MRUSubDataSource CreateMRUSubDataSource() => new MRUSubDataSource();

        protected virtual OfflineSubDataSource CreateOfflineSubDataSource() => new OfflineSubDataSource();

        protected virtual PasswordHistorySubDataSource CreatePasswordHistorySubDataSource() => new PasswordHistorySubDataSource();

        protected virtual SecuritySubDataSource CreateSecuritySubDataSource() => new SecuritySubDataSource();

        protected virtual StateSubDataSource CreateStateSubDataSource() => new StateSubDataSource();

        protected virtual TodoSubDataSource CreateTodoSubDataSource() => new TodoSubDataSource();

        /// <summary>
        /// True when the two values of a setting differ.
        /// </summary>
        protected bool OriginalCompare(string original, string value)
            => !string.Equals(original ?? string.Empty, value ?? string.Empty, StringComparison.Ordinal);

        /// <summary>
        /// Registers licence serials on the data source; without a licence store it refuses them.
        /// </summary>
        protected virtual BaseResultEntity SaveLicense(DataSourceLicense[] licenses)
            => new BaseResultEntity { Result = SaveResult.Error, ErrorMessage = "This data source keeps no licences." };

        private T Adopt<T>(T subDataSource) where T : SubDataSource
        {
            subDataSource.Parent = this;
            return subDataSource;
        }

        /// <summary>
        /// The data source can be protected by a master key of its own.
        /// </summary>
        public virtual bool SupportMasterKey => false;
    }
}
