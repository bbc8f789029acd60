using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credential type that asks a CyberArk AIM web service for the credentials of an object in a safe (an enterprise feature).
    /// </summary>
    public class CyberArkAimCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
    {
        public CyberArkAimCredentialResolverConnectionTypeDescriptor() : base(BusinessResources.CredentialResolverConnectionType_CyberArkAim, CredentialResolverConnectionType.CyberArkAim, SvgNames.CyberArk)
        {
        }

        public override CredentialResolver CreateResolver(CredentialsConnection credentialsConnection)
        {
            return null;
        }
    }
}
