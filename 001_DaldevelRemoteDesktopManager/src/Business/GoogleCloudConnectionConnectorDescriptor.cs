/*
 * Declares the Google Cloud connector descriptor, which inherits all its behavior from its base
 * class.
 */
using Daldevel.RemoteDesktopManager.Core.Utils;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class GoogleCloudConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
