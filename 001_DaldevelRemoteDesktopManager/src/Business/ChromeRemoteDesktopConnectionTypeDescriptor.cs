/*
 * Describes the Chrome Remote Desktop connection type as embedded only, without connection
 * override support.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ChromeRemoteDesktopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        
        public ChromeRemoteDesktopConnectionTypeDescriptor()
            : base(
                BusinessResources.ConnectionType_ChromeRemoteDesktop, ConnectionType.ExternalChromeRemoteDesktop, Managers.SvgNames.ChromeRemoteDesktop)
        {
            // External launching is turned off and embedding on, so this type can only open
            // embedded.
            this.SupportExternal = false;
            this.SupportEmbedded = true;
            this.SupportConnectionOverrides = false;
        }
        
    }
}
