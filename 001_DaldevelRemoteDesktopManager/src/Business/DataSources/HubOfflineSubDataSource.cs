/*
 * Takes a hub data source and its private vault offline, and on the way back logs off and unlocks
 * them. GoOffline opens offline access for the parent hub first, creates the private vault data
 * source if it is missing, and then opens that too. Any failure goes through OfflineNotAvailable,
 * which logs off, locks both offline stores and throws. PrepareConnections decrypts each loaded
 * connection, and every connection in the private vault engine, with keys the hub manager holds.
 * The lock flag on this object and the one on the private vault's offline sub data source are set
 * together on each of these paths.
 */
using System;
using System.Collections.Generic;
using Daldevel.Forms;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubOfflineSubDataSource : OfflineSubDataSource
    {
        public override bool ClearOfflineOnLoad => false;


        public override void GoOffline()
        {
            // A parent of any other type cannot go offline here, and OfflineNotAvailable throws,
            // so control does not get past this block.
            if (!(Parent is HubConnectionDataSource hubDataSource))
            {
                OfflineNotAvailable();
                
                return;
            }
            if (!DaldevelHubDataSourceManager.ConnectOffline(hubDataSource))
            {
                OfflineNotAvailable();
            }

            // The private vault source is built only when it is missing and the user has a vault
            // id, so the offline connect below has a source to work on.
            if (hubDataSource.PrivateVaultDataSource == null && hubDataSource.UserVaultId != Guid.Empty)
            {
                hubDataSource.CreatePrivateVaultDataSource();
            }

            if (!DaldevelHubDataSourceManager.ConnectOffline(hubDataSource.PrivateVaultDataSource as HubPrivateConnectionDataSource))
            {
                OfflineNotAvailable();
            }
        }

        public override void GoOnline()
        {
            IsLocked = false;
            // Unlocks the private vault's offline store along with this one, undoing the pair of
            // locks set in OfflineNotAvailable.
            PrivateConnectionManager.PrivateDataSource.Offline.IsLocked = false;

            DaldevelHubDataSourceManager.LogOff(Parent.ID);
        }

        public override void PrepareConnections(List<Connection> connections)
        {
            // Because of short-circuiting, an offline connect is tried only when no hub key is
            // held yet. Without a key the list is emptied so that nothing stays encrypted in it.
            if (!DaldevelHubDataSourceManager.HasHubKey(Parent.ID) && !DaldevelHubDataSourceManager.ConnectOffline(Parent as HubConnectionDataSource))
            {
                connections.Clear();
                return;
            }

            var dataSourceId = Parent.ID;

            try
            {
                foreach (var connection in connections)
                {
                    
                    // Each connection is tied to the current repository before its keys are
                    // decrypted.
                    connection.RepositoryID = ConnectionManager.DataSource.RepositoryID;
                    
                    // The connection's own keys are decrypted first. Sensitive fields and
                    // passwords are then decrypted only when the matching key came back non-null.
                    DaldevelHubDataSourceManager.DecryptHubConnectionKeys(dataSourceId, connection);

                    if (connection.Hub.SensitiveKey != null)
                    {
                        connection.DecryptSensitives(connection.Hub.SensitiveKey);
                    }

                    if (connection.Hub.PasswordKey != null)
                    {
                        connection.DecryptPasswords(connection.Hub.PasswordKey);
                    }

                }

                var privateVaultDataSource = PrivateConnectionManager.PrivateDataSource;

                var privateDataSourceId = privateVaultDataSource.ID;

                // The private vault's connections go through the same steps, but under the private
                // source's own ID and repository.
                foreach (var connection in privateVaultDataSource.Engine.Connections)
                {
                    connection.RepositoryID = privateVaultDataSource.RepositoryID;
                    DaldevelHubDataSourceManager.DecryptHubConnectionKeys(privateDataSourceId, connection);
                    
                    if (connection.Hub.SensitiveKey != null)
                    {
                        connection.DecryptSensitives(connection.Hub.SensitiveKey);
                    }

                    if (connection.Hub.PasswordKey != null)
                    {
                        connection.DecryptPasswords(connection.Hub.PasswordKey);
                    }
                }

            }
            catch (Daldevel.Cryptography.DaldevelCryptoException)
            {
                // A crypto failure on any connection empties the whole caller list, not just the
                // entry that failed.
                connections.Clear();
            }
        }

        private void OfflineNotAvailable()
        {
            // Logs off and locks before throwing, so by the time the caller receives
            // DisconnectConnectionException both offline stores are already locked.
            DaldevelHubDataSourceManager.LogOff(Parent.ID);
            IsLocked = true;
            PrivateConnectionManager.PrivateDataSource.Offline.IsLocked = true;

            throw new DisconnectConnectionException(MsgResources.OfflineNotAvailable, Parent, false);
        }
    }
}
