/*
 * Declares the Wasp PowerShell session tool, which falls in the Scripts category, shows by default
 * on the session host and returns no runner.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WaspSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public WaspSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_WASPPowerShell, SessionToolConnectionType.WaspPowerShell, SvgNames.Wasp)
        {
            DefaultVisibility = MacroScriptToolVisibility.SessionHost;
        }

        public override BaseSessionToolRunner CreateRunner()
        {
            return null;
        }
    }
}
