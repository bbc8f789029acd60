/*
 * Builds the connector for Citrix Web entries. It embeds the session whenever the caller or the
 * entry asks for it, unless an external application was requested.
 */
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CitrixWebConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            bool shouldEmbed = false;
            // ExternalApplication mode always wins, even over the connection's OpenEmbedded flag.
            // Outside that mode, either the flag or Embedded mode turns embedding on, without
            // checking SupportEmbedded.
            if(openConnectionMode != OpenConnectionMode.ExternalApplication)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.Embedded)
                {
                    shouldEmbed = true;
                }
            }

            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, shouldEmbed);
        }
    }
}
