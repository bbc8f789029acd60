/*
 * Chooses a connector for FTP entries from the protocol stored in the connection's SubMode.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class FtpConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            // Only plain FTP gets a connector, and it is never embedded. FTPS outside preconnect,
            // FTPS in preconnect, Draconis and any other SubMode value all fall to a null result.
            if (connection.SubMode == (int)FtpProtocolMode.FTP)
            {
                return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, false);
            }
            else if (connection.SubMode == (int)FtpProtocolMode.FTPS && openConnectionMode != OpenConnectionMode.Preconnect)
            {
                return null;
            }
            else if (connection.SubMode == (int)FtpProtocolMode.Draconis)
            {
                return null;
            }

            return null;
        }
    }
}
