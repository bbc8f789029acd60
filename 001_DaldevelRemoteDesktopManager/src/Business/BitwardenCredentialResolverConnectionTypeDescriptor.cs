using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credential type that takes the credentials of an entry kept in a Bitwarden vault.
    /// </summary>
    public class BitwardenCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
    {
        public BitwardenCredentialResolverConnectionTypeDescriptor() : base(BusinessResources.CredentialResolverConnectionType_Bitwarden, CredentialResolverConnectionType.Bitwarden, SvgNames.Bitwarden)
        {
        }

        public override CredentialResolver CreateResolver(CredentialsConnection credentialsConnection)
        {
            return new CredentialBitwardenResolver(credentialsConnection);
        }
    }
}
