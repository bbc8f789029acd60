/*
 * Personal-hub counterpart of the hub offline sub data source. GoOffline opens offline access for
 * a personal hub parent, or else disconnects, locks and throws. GoOnline unlocks and disconnects.
 * PrepareConnections decrypts the sensitive fields and passwords of each connection with the one
 * data key held for the parent. There is no private vault here to keep in step.
 */
using System.Collections.Generic;
using Daldevel.Forms;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubPersonalOfflineSubDataSource : OfflineSubDataSource
    {
        public override bool ClearOfflineOnLoad => false;

        public override void GoOffline()
        {
            if (!(Parent is HubPersonalConnectionDataSource hubPersonalDataSource))
            {
                OfflineNotAvailable();
                
                return;
            }
            
            if (!DaldevelHubPersonalDataSourceManager.ConnectOffline(hubPersonalDataSource))
            {
                OfflineNotAvailable();
            } 
        }

        public override void GoOnline()
        {
            IsLocked = false;
            DaldevelHubPersonalDataSourceManager.Disconnect(Parent.ID);
        }

        public override void PrepareConnections(List<Connection> connections)
        {
            // Without a data key nothing can be decrypted, so the list is emptied.
            if (!DaldevelHubPersonalDataSourceManager.HasDataKey(Parent.ID))
            {
                connections.Clear();
                return;
            }

            var dataSourceId = Parent.ID;

            foreach (var connection in connections)
            {
                // The same data key decrypts both the sensitive fields and the passwords.
                connection.DecryptSensitives(DaldevelHubPersonalDataSourceManager.GetDataKey(dataSourceId));
                connection.DecryptPasswords(DaldevelHubPersonalDataSourceManager.GetDataKey(dataSourceId));
            }
        }

        private void OfflineNotAvailable()
        {
            DaldevelHubPersonalDataSourceManager.Disconnect(Parent.ID);
            // Disconnects and locks first, so the exception reaches the caller with offline access
            // already closed.
            IsLocked = true;
            
            throw new DisconnectConnectionException(MsgResources.OfflineNotAvailable, Parent, false);
        }
    }
}
