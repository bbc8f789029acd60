using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The credential types of the program and the credentials an entry resolves to.
    /// </summary>
    static class CredentialTypeManager
    {
        private static readonly Lazy<CredentialResolverConnectionTypeDescriptor[]> AllDescriptors = new Lazy<CredentialResolverConnectionTypeDescriptor[]>(DescriptorCatalog.CreateAll<CredentialResolverConnectionTypeDescriptor>);

        internal static CredentialResolverConnectionTypeDescriptor[] Descriptors => AllDescriptors.Value;

        /// <summary>
        /// The credential type of a credential entry, or null when it keeps its own credentials.
        /// </summary>
        internal static CredentialResolverConnectionTypeDescriptor Find(Connection connection)
            => connection == null ? null : Find(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);

        internal static CredentialResolverConnectionTypeDescriptor Find(CredentialResolverConnectionType credentialType, string connectionSubType)
            => Descriptors.FirstOrDefault(descriptor => descriptor.IsOfType(credentialType, connectionSubType));

        /// <summary>
        /// The credentials the entry opens with: those its credential type resolves, else the host
        /// credentials of the entry, variables expanded. <paramref name="dataEntryConnectionType"/>
        /// tells which credentials of a data entry are meant.
        /// </summary>
        internal static CredentialInfo GetProcessedCredentials(Connection connection, DataEntryConnectionType dataEntryConnectionType)
        {
            var resolved = Find(connection)?.CreateResolver(connection.Credentials)?.Resolve();
            return new CredentialInfo
            {
                UserName = resolved?.UserName ?? ConnectionTypeService.GetHostUserName(connection, true),
                Domain = resolved?.Domain ?? ConnectionTypeService.GetHostDomain(connection, true),
                Password = resolved?.Password ?? ConnectionTypeService.GetHostPassword(connection, true),
            };
        }

        /// <summary>
        /// The credentials of <paramref name="credentialConnection"/> for use by
        /// <paramref name="connection"/>; null when there are none.
        /// </summary>
        internal static CredentialInfo ResolveCredentials(Connection credentialConnection, Connection connection, CredentialRepositoryDestination destination, CredentialResolveMode resolveMode, bool prompt)
        {
            var credentials = GetProcessedCredentials(credentialConnection, DataEntryConnectionType.Username);
            return string.IsNullOrEmpty(credentials.UserName) && string.IsNullOrEmpty(credentials.Password) ? null : credentials;
        }
    }
}
