/*
 * Declares a connector descriptor with no members of its own, so ConnectionConnectorDescriptor
 * supplies all behaviour.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.NDM3.Core;
using Daldevel.RemoteDesktopManager.Properties;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class XWindowConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
