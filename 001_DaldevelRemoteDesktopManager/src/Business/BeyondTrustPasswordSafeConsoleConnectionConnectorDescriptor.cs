/*
 * Declares a connector descriptor with no members, inheriting everything from
 * ConnectionConnectorDescriptor.
 */
using Daldevel.RemoteDesktopManager.Business.Utils;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BeyondTrustPasswordSafeConsoleConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        
    }
}
