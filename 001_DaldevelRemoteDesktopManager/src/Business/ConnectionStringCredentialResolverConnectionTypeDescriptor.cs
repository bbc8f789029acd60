/*
 * Registers the connection-string credential type under its resource name, type value and icon. It
 * also builds the resolver that works on a credentials entry of that type.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credential type that keeps a database connection string.
    /// </summary>
    public class ConnectionStringCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
    {
        public ConnectionStringCredentialResolverConnectionTypeDescriptor() : base(BusinessResources.CredentialResolverConnectionType_ConnectionString, CredentialResolverConnectionType.ConnectionString, SvgNames.ConnectionString)
        {
        }

        /// <summary>
        /// Each call returns a new resolver bound to the given entry, and none is cached here.
        /// </summary>
        public override CredentialResolver CreateResolver(CredentialsConnection credentialsConnection)
        {
            return new CredentialConnectionStringResolver(credentialsConnection);
        }
    }
}
