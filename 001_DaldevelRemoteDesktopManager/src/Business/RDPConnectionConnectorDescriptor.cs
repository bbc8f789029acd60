using Daldevel.RemoteDesktopManager.Business.Connectors;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Opens an RDP entry embedded or external: an explicit mode wins, else the entry's own
    /// display setting.
    /// </summary>
    public class RDPConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
            => this.SelectConnector(connection, openConnectionMode, connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, false), connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, true));
    }
}
