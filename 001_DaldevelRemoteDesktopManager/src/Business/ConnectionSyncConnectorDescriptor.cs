/*
 * Declares a connector descriptor with no members of its own; all behavior comes from
 * ConnectionConnectorDescriptor.
 */
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ConnectionSyncConnectorDescriptor : ConnectionConnectorDescriptor
    {
        
    }
}
