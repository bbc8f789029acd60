/*
 * Declares the Google Drive connector descriptor. With no overrides, connector creation and HTML
 * export come from ConnectionConnectorDescriptor.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Google;
using Daldevel.RemoteDesktopManager.Business.Connectors.Google.drive;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class GoogleDriveConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
