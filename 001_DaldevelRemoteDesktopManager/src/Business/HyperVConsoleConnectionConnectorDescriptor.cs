/*
 * Declares the Hyper-V console connector descriptor. It defines no members, so its behavior is the
 * base class's.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Core.Utils;
using Daldevel.RemoteDesktopManager.Managers.BusinessManager;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class HyperVConsoleConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {

    }
}
