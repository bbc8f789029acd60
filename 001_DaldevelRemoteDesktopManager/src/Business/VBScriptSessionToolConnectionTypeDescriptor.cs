/*
 * Declares the VBScript session tool, which falls in the Scripts category, keeps the default Core
 * visibility and returns no runner from CreateRunner.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

using BusinessResources = Daldevel.RemoteDesktopManager.Properties.BusinessResources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class VBScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public VBScriptSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_VBScript, SessionToolConnectionType.VBScript, SvgNames.VBScript) { }

        public override BaseSessionToolRunner CreateRunner()
        {
            return null;
        }
    }
}
