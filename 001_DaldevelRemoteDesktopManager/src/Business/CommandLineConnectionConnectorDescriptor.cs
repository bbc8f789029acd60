/*
 * Declares a connector descriptor with no members, relying on ConnectionConnectorDescriptor.
 */
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CommandLineConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        
    }
}
