/*
 * Registers the Keeper credential type: the base constructor takes its display name, type value
 * and icon, Category places it among the external credential types, and CreateResolver builds a
 * new CredentialKeeperResolver around the credentials entry it is given on each call.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credential type whose credentials are a record of a Keeper vault.
    /// </summary>
    public class KeeperCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
    {
        public KeeperCredentialResolverConnectionTypeDescriptor() : base(BusinessResources.CredentialResolverConnectionType_KeeperEnterprise, CredentialResolverConnectionType.KeeperEnterprise, SvgNames.Keeper)
        {
        }

        public override CredentialCategory Category => CredentialCategory.External;

        public override CredentialResolver CreateResolver(CredentialsConnection credentialsConnection)
        {
            return new CredentialKeeperResolver(credentialsConnection);
        }
    }
}
