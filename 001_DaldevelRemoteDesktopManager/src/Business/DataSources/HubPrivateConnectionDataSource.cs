/*
 * Presents a hub user's private vault as its own connection data source, and takes nearly every
 * setting and all secret resolution from the parent hub data source. Its ID and repository both
 * come from the parent's user vault id. Loads, saves and deletes go to the hub manager under that
 * ID, and API failures are handed back to the parent's handler. GetConnections stores the server's
 * system transaction id as the cache ID and this vault's tick as the version. The next fetch sends
 * both back, and HasSessionChanged compares the version. The factory methods supply hub-specific
 * sub data sources, including a private-vault security source.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubPrivateConnectionDataSource : BaseConnectionDataSource, IHubApiExceptionHandler
    {
        public override bool CachingEnabled => Parent.CachingEnabled;

        [XmlIgnore]
        public Guid ConnectionCacheIDAsGuid => ConnectionCacheID.ToGuid();

        [XmlIgnore]
        public long ConnectionCacheVersionAsLong => BitConverter.ToInt64(ConnectionCacheVersion, 0);

        public override DataSourceCategory DataSourceCategory => Parent.DataSourceCategory;

        public override DataSourceType DataSourceType => Parent.DataSourceType;

        public override DataSourceUsage DataSourceUsage => Parent.DataSourceUsage;

        public override bool ForceSecureFieldsWhenAvailable => Parent.ForceSecureFieldsWhenAvailable;

        public override bool IsAdvancedDataSource => Parent.IsAdvancedDataSource;

        public override bool IsCustomOffline => Parent.IsCustomOffline;

        public override bool IsCustomOfflineModeAvailable => Parent.IsCustomOffline;

        public override bool IsDataSourceSettingsSupported => Parent.IsDataSourceSettingsSupported;

        /// <summary>
        /// Counts as logged in only when the hub manager holds both a hub key and a client for this
        /// vault's ID.
        /// </summary>
        public override bool IsLogged => DaldevelHubDataSourceManager.HasHubKey(ID) && DaldevelHubDataSourceManager.HasClient(ID);

        public override bool MustFetchBadges => Parent.MustFetchBadges;

        public override bool MustResolveSensitiveProperties => Parent.MustResolveSensitiveProperties;

        public HubConnectionDataSource Parent { get; private set; }
        
        /// <summary>
        /// The repository is the user vault id as text, so it follows the parent's vault.
        /// </summary>
        public override string RepositoryID => UserVaultId.ToString();

        public override bool SupportBackup => Parent.SupportBackup;

        public override bool SupportDataSourceInfoHtml => Parent.SupportDataSourceInfoHtml;

        public override bool SupportIntelligentCaching => Parent.SupportIntelligentCaching;

        public override bool SupportLogOff => Parent.SupportLogOff;

        public override bool SupportOfflineMode => Parent.SupportOfflineMode;

        public override bool SupportReports => Parent.SupportReports;

        public override string SvgName => Parent.SvgName;

        public override string TypeName => Parent.TypeName;

        public Guid UserVaultId => Parent.UserVaultId;

        protected override OfflineMode OfflineModeOverride => Parent.OfflineMode;

        /// <summary>
        /// Parent is assigned first because UserVaultId reads through it, and both
        /// SetPrivateVaultMode and ID depend on that value.
        /// </summary>
        public HubPrivateConnectionDataSource(HubConnectionDataSource parent)
        {
            Parent = parent;
            
            SetPrivateVaultMode(parent, UserVaultId);
            ID = UserVaultId;
        }

        public override Connection[] BeforeImportFromFile(Connection[] connections)
        {
            return Parent.BeforeImportFromFile(connections);
        }

        public override bool DeleteConnection(Connection connection)
        {
            try
            {
                // Ordinary connections are deleted directly.
                if (!connection.SharedTemplate)
                {
                    return DaldevelHubDataSourceManager.DeleteConnection(ID, UserVaultId, connection.ID);
                }
                else
                {
                    // A shared template is first deleted as a template. The || runs the plain
                    // connection delete only when the template delete returns false.
                    return DaldevelHubDataSourceManager.DeleteTemplate(ID, connection.ID)
                    || DaldevelHubDataSourceManager.DeleteConnection(ID, UserVaultId, connection.ID);
                }
            }
            catch (ApiException e)
            {
                // The parent handles the error and the delete reports false.
                HandleApiException(e);

                return false;
            }
        }

        public override bool HasConnectionOverridesChanged()
        {
            return Parent.HasConnectionOverridesChanged();
        }

        public override string GetConnectionCacheID()
        {
            return connectionCacheId;
        }

        public override Connection[] GetConnections()
        {
            // Logs in through the parent when the hub key or the client is missing for this ID.
            if (!IsLogged)
            {
                Login();
            }

            try
            {
                // The stored cache ID and version go with the request, so the server can answer
                // 304 when nothing has changed.
                var connections = DaldevelHubDataSourceManager.GetConnections(ID, UserVaultId, ConnectionCacheIDAsGuid, ConnectionCacheVersionAsLong);

                var states = DaldevelHubDataSourceManager.GetCachedTransactionStates(ID);

                ConnectionCacheID = states.System.Id.ToString();

                // A vault missing from the cached states, or a tick of zero or less, is stored as
                // version 1. For example, tick 42 is stored as 42 and tick 0 as 1.
                var tick = states.Vaults.ContainsKey(UserVaultId.ToString()) ? ((HubTransactionState)states.Vaults[UserVaultId.ToString()]).Tick : 1;

                ConnectionCacheVersion = BitConverter.GetBytes(tick > 0 ? tick : 1);
                
                // The engine and offline caches are reset after a successful fetch, so they
                // rebuild from the connections returned here.
                Engine.Reset(true, true, true);

                OfflineManager.Reset(this);

                // Shared templates are left out of the returned list.
                return connections.Where(c=> !c.SharedTemplate).ToArray();
            }
            catch (ApiException e)
            {
                // HTTP 304 Not Modified gives an empty array, while other API errors go to the
                // parent and give null. Callers can therefore tell "unchanged" from "failed".
                if (e.StatusCode == 304)
                {
                    return Array.Empty<Connection>();
                }
                HandleApiException(e);

                return null;
            }
        }

        public void HandleApiException(ApiException e)
        {
            Parent.HandleApiException(e);
        }

        public override bool HasSecurityChanged()
        {
            // Security changes are checked against this vault's ID and the cached system
            // transaction id.
            return Parent.HasSecurityChanged(ID, ConnectionCacheID.ToGuid());
        }

        public override bool HasSessionChanged()
        {
            // Session changes are checked with the version bytes stored for this vault.
            return Parent.HasSessionChanged(ID, UserVaultId, ConnectionCacheVersion);
        }

        public override void Login()
        {
            Parent.Login();
        }

        public override string ResolvePassword(string password)
        {
            return Parent.ResolvePassword(password);
        }

        public override void ResolvePasswords(Connection connection)
        {
            Parent.ResolvePasswords(connection);
        }

        public override void ResolvePasswords(Connection connection, AttachmentItem attachmentItem)
        {
            Parent.ResolvePasswords(connection, attachmentItem);
        }

        public override string ResolveSensitive(string sensitiveValue)
        {
            return Parent.ResolveSensitive(sensitiveValue);
        }

        public override string ResolveSensitiveOrPassword(string value)
        {
            return Parent.ResolveSensitiveOrPassword(value);
        }

        public override string ResolveSensitiveOrPassword(Connection connection, string value)
        {
            return Parent.ResolveSensitiveOrPassword(connection, value);
        }

        public override string ResolveSensitiveOrPassword(Connection connection, PasswordHistory passwordHistory)
        {
            return Parent.ResolveSensitiveOrPassword(connection, passwordHistory);
        }

        public override void ResolveSensitives(Connection connection)
        {
            Parent.ResolveSensitives(connection);
        }

        public override bool? SaveConnection(Connection connection)
        {
            try
            {
                return DaldevelHubDataSourceManager.SaveConnection(ID, UserVaultId, connection);
            }
            catch (ApiException e)
            {
                // On an API error the parent handles it and the save reports false, not null.
                Parent.HandleApiException(e);

                return false;
            }
        }

        protected override BaseConnectionDataSource Create()
        {
            // A copy is built from the same parent, so it resolves to the same vault ID.
            return new HubPrivateConnectionDataSource(Parent);
        }

        protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
        {
            return new HubAttachmentSubDataSource();
        }

        protected override ConnectionOverrideSubDataSource CreateConnectionOverrideSubDataSource()
        {
            return new HubConnectionOverrideSubDataSource();
        }

        protected override HandbookSubDataSource CreateHandbookSubDataSource()
        {
            return new HubHandbookSubDataSource();
        }

        protected override LogSubDataSource CreateLogSubDataSource()
        {
            return new HubLogSubDataSource();
        }

        protected override StateSubDataSource CreateStateSubDataSource()
        {
            return new HubStateSubDataSource();
        }

        protected override MRUSubDataSource CreateMRUSubDataSource()
        {
            return new HubMRUSubDataSource();
        }

        protected override OfflineSubDataSource CreateOfflineSubDataSource()
        {
            return new HubOfflineSubDataSource();
        }

        protected override PasswordHistorySubDataSource CreatePasswordHistorySubDataSource()
        {
            return new HubPasswordHistorySubDataSource();
        }

        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            // Uses the private-vault security source, which marks the current user as
            // administrator.
            return new HubPrivateSecuritySubDataSource();
        }
    }
}
