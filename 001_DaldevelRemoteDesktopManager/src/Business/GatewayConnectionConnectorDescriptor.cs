/*
 * Declares the gateway connector descriptor, an empty subclass of ConnectionConnectorDescriptor.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class GatewayConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
