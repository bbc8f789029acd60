/*
 * Defines the file explorer connection type, in the OS category. It supports embedded opening,
 * credentials and the credential repository, and the host repository when HostTypeManager reports
 * it supported. Its host, domain, user name and password getters and setters map one to one onto
 * the connection's FileExplorer settings. Reading or writing these values through the descriptor
 * therefore changes that settings object directly.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Editors.FileExplorer;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class FileExplorerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public FileExplorerConnectionTypeDescriptor() : base(BusinessResources.ConnectionType_FileExplorer, ConnectionType.FileExplorer, SvgNames.FileExplorer)
        {
            SupportCredentialRepository = true;
            SupportCredentials = true;
            SupportEmbedded = true;
            SupportHostRepository = HostTypeManager.IsRepositorySupported;
            ConnectionCategory = ConnectionCategory.OS;
        }

        /// <summary>
        /// Extra search keyword for this type. A new array is built on each read.
        /// </summary>
        public override string[] Keywords => new[] { "Windows" };

        public override string GetHost(Connection connection)
        {
            return connection.FileExplorer.Host;
        }

        public override string GetHostDomain(Connection connection)
        {
            return connection.FileExplorer.Domain;
        }

        /// <summary>
        /// The resolving argument is ignored, and the stored password is returned as it is.
        /// </summary>
        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            return connection.FileExplorer.Password;
        }

        public override string GetHostUserName(Connection connection)
        {
            return connection.FileExplorer.UserName;
        }

        public override void SetHost(Connection connection, string host)
        {
            connection.FileExplorer.Host = host;
        }

        public override void SetHostDomain(Connection connection, string domain)
        {
            connection.FileExplorer.Domain = domain;
        }

        /// <summary>
        /// Always returns true. None of these accessors check for a null connection or null
        /// FileExplorer settings.
        /// </summary>
        public override bool SetHostPassword(Connection connection, string password)
        {
            connection.FileExplorer.Password = password;
            return true;
        }

        public override void SetHostUserName(Connection connection, string userName)
        {
            connection.FileExplorer.UserName = userName;
        }
    }
}
