/*
 * Declares the WMI session tool, which falls in the Tools category, shows by default on the
 * session host and returns no runner from CreateRunner.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

using BusinessResources = Daldevel.RemoteDesktopManager.Properties.BusinessResources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WMISessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public WMISessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_WMI, SessionToolConnectionType.WMI, SvgNames.WMI)
        {
            DefaultVisibility = MacroScriptToolVisibility.SessionHost;
        }

        public override BaseSessionToolRunner CreateRunner()
        {
            return null;
        }
    }
}
