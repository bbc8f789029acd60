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

        /// <summary>
        /// None: the AIM web service is an enterprise feature this program is not licensed for
        /// (see the settings page), so the entry resolves no credentials.
        /// </summary>
        public override CredentialResolver CreateResolver(CredentialsConnection credentialsConnection)
        {
            return null;
        }
    }
}
