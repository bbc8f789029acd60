/*
 * Makes Intel AMT entries always use an embedded connector.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers.BusinessManager;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class IntelAMTConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            // The connection and open mode are ignored, so even Preconnect gets the embedded
            // connector from the factory.
            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, true);
        }
    }
}
