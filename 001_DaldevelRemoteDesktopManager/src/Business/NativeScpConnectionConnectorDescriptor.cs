/*
 * Declares the native SCP connector descriptor, which keeps all behavior of its base class.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.NativeScp;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class NativeScpConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
