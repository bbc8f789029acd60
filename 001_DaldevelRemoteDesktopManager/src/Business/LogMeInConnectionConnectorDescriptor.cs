/*
 * Chooses whether LogMeIn entries get an embedded or a non-embedded connector.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class LogMeInConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            var isEmbedded = false;

            // The Preconnect mode always stays non-embedded. Any other mode embeds when the entry
            // opens embedded or the mode is InternalApp.
            if (openConnectionMode != OpenConnectionMode.Preconnect)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.InternalApp)
                    isEmbedded = true;
            }

            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, isEmbedded);
        }
    }
}
