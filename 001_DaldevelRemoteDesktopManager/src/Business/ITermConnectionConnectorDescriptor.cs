/*
 * Declares the iTerm connector descriptor with no members, relying entirely on
 * ConnectionConnectorDescriptor.
 */
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business.Connectors.ITerm2;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ITermConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
