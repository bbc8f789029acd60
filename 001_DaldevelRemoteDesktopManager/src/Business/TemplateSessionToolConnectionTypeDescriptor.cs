/*
 * Declares the Template session tool, which falls in the Tools category and gets a new
 * TemplateSessionToolRunner each time a runner is requested.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

using BusinessResources = Daldevel.RemoteDesktopManager.Properties.BusinessResources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class TemplateSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor 
    {
        public TemplateSessionToolConnectionTypeDescriptor() : base(BusinessResources.SessionToolConnectionType_Template, SessionToolConnectionType.Template, SvgNames.Template) { }

        public override BaseSessionToolRunner CreateRunner()
        {
            return new TemplateSessionToolRunner();
        }
    }
}
