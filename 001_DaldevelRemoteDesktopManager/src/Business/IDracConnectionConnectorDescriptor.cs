/*
 * Picks an embedded or non-embedded connector for IDrac entries from the open mode and the entry's
 * settings.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class IDracConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            var isEmbedded = false;

            // Preconnect never embeds. Other modes embed when OpenEmbedded is set or the mode is
            // InternalApp.
            if (openConnectionMode != OpenConnectionMode.Preconnect)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.InternalApp)
                    isEmbedded = true;
            }

            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, isEmbedded);
        }
    }
}
