/*
 * Declares the host connector descriptor, which keeps every behavior of its base class unchanged.
 */
using Daldevel.RemoteDesktopManager.Managers.BusinessManager;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class HostConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
