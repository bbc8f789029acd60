/*
 * Makes Azure Blob Storage entries always open in an embedded connector.
 */
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AzureBlobStorageConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            // Both the requested mode and the connection's OpenEmbedded flag are ignored here.
            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, true);
        }
    }
}
