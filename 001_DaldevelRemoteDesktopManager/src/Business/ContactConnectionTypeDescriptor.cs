using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The contact type, whose kinds are the contact descriptors; its details are in the entry's
    /// information.
    /// </summary>
    public class ContactConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ContactConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Contact, ConnectionType.Contact, SvgNames.Contact)
        {
            this.SupportExternal = false;
            this.SupportCredentials = false;
        }
    }
}
