using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The credential type, whose kinds are the credential resolver descriptors.
    /// </summary>
    public class CredentialConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CredentialConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Credential, ConnectionType.Credential, SvgNames.Account)
        {
            this.SupportExternal = false;
        }
    }
}
