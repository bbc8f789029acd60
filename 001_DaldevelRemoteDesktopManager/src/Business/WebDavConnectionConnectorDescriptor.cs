/*
 * Picks the connector for this entry type. An ExternalApplication open always stays external;
 * otherwise an ExecuteEmbedded request or the entry's OpenEmbedded setting makes the open
 * embedded. The factory then gets only the descriptor and that flag, not the connection itself.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.NDM3.Core;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WebDavConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            bool openEmbedded = false;
            // An explicit external open always opens externally; otherwise the entry's setting
            // or ExecuteEmbedded opens it embedded.
            if (openConnectionMode != OpenConnectionMode.ExternalApplication)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.ExecuteEmbedded)
                    openEmbedded = true;
            }

            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, openEmbedded);
        }
    }
}
