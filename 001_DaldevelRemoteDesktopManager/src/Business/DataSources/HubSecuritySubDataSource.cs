/*
 * Declares which security features a hub data source offers and answers security queries by
 * calling the hub manager with the parent's ID. Most queries check the parent's state first. When
 * offline, user lookups return null and transfers do nothing; when not logged in, repositories
 * come from the offline engine and the user list is null. An ApiException is passed to the parent
 * when it implements IHubApiExceptionHandler, and the call then returns null. Group queries return
 * empty arrays, matching the flag that reports security groups as unsupported. GetWebUIUrl builds
 * administration page addresses from the hub host.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Presentation;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Shared.Managers;
using Daldevel.RemoteDesktopManager.Utils;
using Daldevel.Forms;
using Daldevel.Hub.Clients;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubSecuritySubDataSource : SecuritySubDataSource
    {
        public override bool IsConnectionUserOverrideSupported => true;

        public override bool IsCustomRoleSupported => true;

        public override bool IsPrivateVaultDatabaseSupported => true;

        public override bool IsPrivateVaultSupported => true;

        public override bool IsRepositoryAccessServerSide => true;

        public override bool IsRepositorySupported => true;

        public override bool IsRepositorySwitchSupported => true;

        public override bool IsSecurityGroupSupported => false;

        public override bool IsSupported => true;

        public override bool IsTransferRepositoryRemote => true;

        public override bool IsTransferRepositorySupported => true;

        public override bool IsUserSupported => true;

        public override bool IsLicensesSupported => true;

        public override string GetConnectionOverrides()
        {
            // The parent's connection overrides are serialized together into one encrypted string.
            return ConnectionOverrideSaver.ToStringEncrypted(Parent.ConnectionOverride.GetConnectionOverrides().ToList());
        }

        public override string GetConnectionOverridesHash()
        {
            // A new GUID on each call, so the returned hash is different every time it is read.
            return Guid.NewGuid().ToString();
        }

        public override GroupInfoEntity[] GetGroupInfos()
        {
            return new GroupInfoEntity[] { };
        }

        public override GroupInfoEntity[] GetGroupInfos(Guid userInfoId)
        {
            return new GroupInfoEntity[] { };
        }

        public override RepositoryEntity[] GetRepositories(bool includeDefault = false)
        {
            // When not logged in, repositories come from the offline engine instead of the server.
            if (!Parent.IsLogged)
            {
                return Parent.OfflineEngine.GetOfflineRepositories();
            }

            try
            {
                var repositories = DaldevelHubDataSourceManager.GetActiveSharedVaults(Parent.ID);

                return repositories;
            }
            catch (ApiException e)
            {
                HandleApiException(e);

                return null;
            }
        }

        public override UserEntity GetUser()
        {
            // Offline gives no user, and an online source that is not yet ready logs in first.
            if (Parent.IsOffline)
            {
                return null;
            }

            if (!Parent.IsReady)
            {
                Parent.Login();
            }

            try
            {
                var user = DaldevelHubDataSourceManager.GetCurrentUser(Parent.ID);

                return user;
            }
            catch (ApiException e)
            {
                HandleApiException(e);

                return null;
            }
        }

        public override Guid[] GetUserGroupInfos(Guid userInfoID)
        {
            return new Guid[] { };
        }

        public override Guid[] GetUserGroupInfos()
        {
            return new Guid[] { };
        }

        public override UserEntity[] GetUsers()
        {
            // Without a login the result is null, not an empty array.
            if (!Parent.IsLogged)
            {
                return null;
            }

            try
            {
                return DaldevelHubDataSourceManager.GetUsers(Parent.ID).ToArray();
            }
            catch (ApiException e)
            {
                HandleApiException(e);

                return null;
            }
        }

        public override void TransferConnectionsRemotely(Connection[] connectionsToTransfer, Guid sourceRepositoryID, Guid destinationRepositoryID)
        {
            // Transfers are skipped while offline, with no error raised.
            if (Parent.IsOffline)
            {
                return;
            }

            try
            {
                DaldevelHubDataSourceManager.TransferConnectionsRemotely(Parent.ID, connectionsToTransfer, sourceRepositoryID, destinationRepositoryID);
            }
            catch (ApiException e)
            {
                HandleApiException(e);
            }
        }

        protected override string GetWebUIUrl(SecurityManagementOpenMode mode)
        {
            // Only a hub connection data source has a host, so any other parent gets null.
            if (!(Parent is HubConnectionDataSource dataSource))
            {
                return null;
            }

            var url = dataSource.HubHost;
            // A slash is added only when missing, so hosts "h" and "h/" both become
            // "h/administration/". Users mode then gives "h/administration/users".
            url += dataSource.HubHost.EndsWith("/") ? string.Empty : "/";
            url += "administration/";

            switch (mode)
            {
                case SecurityManagementOpenMode.Repositories:
                    return url + "vaults";
                case SecurityManagementOpenMode.Users:
                    return url + "users";
                case SecurityManagementOpenMode.Groups:
                    return url + "groups";
                case SecurityManagementOpenMode.Licenses:
                    return url + "licenses";
            }
            // Any other mode has no page and returns null.
            return null;
        }

        private void HandleApiException(ApiException e)
        {
            if (Parent is IHubApiExceptionHandler handler)
            {
                handler.HandleApiException(e);
            }
        }
    }
}
