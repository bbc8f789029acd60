/*
 * Picks the connector for file explorer entries by deciding whether it runs embedded.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Model;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class FileExplorerConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            var isEmbedded = false;

            // Preconnect mode always gets a non-embedded connector. Other modes embed when the
            // entry opens embedded or the mode is InternalApp, so an entry set to open externally
            // is still embedded when opened as InternalApp.
            if (openConnectionMode != OpenConnectionMode.Preconnect)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.InternalApp)
                    isEmbedded = true;
            }

            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, isEmbedded);
        }
    }
}
