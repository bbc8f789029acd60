/*
 * Picks an embedded or non-embedded connector for ILO entries before asking the factory for it.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers.BusinessManager;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ILOConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            var isEmbedded = false;

            // Preconnect always gets a non-embedded connector. Otherwise the connector is embedded
            // if the entry's OpenEmbedded flag is set or the mode is InternalApp.
            if (openConnectionMode != OpenConnectionMode.Preconnect)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.InternalApp)
                    isEmbedded = true;
            }

            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, isEmbedded);
        }
    }
}
