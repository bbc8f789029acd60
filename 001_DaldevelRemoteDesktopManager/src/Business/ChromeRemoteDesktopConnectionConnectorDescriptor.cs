/*
 * Declares a connector descriptor with no members of its own.
 */
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ChromeRemoteDesktopConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        
    }
}
