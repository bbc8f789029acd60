/*
 * Describes the port forward connection type. Its host, port, domain, user name, password and
 * private key all live on the connection's Terminal settings. The host-with-port helpers join and
 * split a host:port string, and GetParameter returns the joined form. PreparePrivateKey copies
 * private key data, and possibly a user name and password, onto the connection. The source is a
 * linked entry, a vault search or the user's personal key, and external credentials are resolved
 * when the linked entry holds them.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Editors.NativePortForward;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class NativePortForwardConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public const int SSHDefaultPort = 22;

        public NativePortForwardConnectionTypeDescriptor() : base(BusinessResources.ConnectionType_PortForward, ConnectionType.PortForward, SvgNames.PortForward)
        {
            SupportEmbedded = true;
            // Allows a preconnect step, logs the close of external sessions separately, and
            // accepts private keys and logons without credentials.
            SupportPreConnect = true;
            SupportLogCloseExternal = ConnectionLogCloseMode.Separate;
            SupportPrivateKey = true;
            SupportExternal = false;
            SupportNoCredentialLogon = true;
            ConnectionCategory = ConnectionCategory.Remote;
            ConnectionSubCategory = ConnectionRemoteConnectionCategory.Other;
            IsGeneral = true;
            SupportHostRepository = HostTypeManager.IsRepositorySupported;
        }

        /// <summary>
        /// Search keywords for this type. A new array is built on each read.
        /// </summary>
        public override string[] Keywords => new[] { "PUTTY", "PORTFORWARD", "PORT FORWARD" };

        public override string GetHost(Connection connection)
        {
            return connection.Terminal.Host;
        }

        public override string GetHostDomain(Connection connection)
        {
            return connection.Terminal.Domain;
        }

        /// <summary>
        /// Returns the stored Terminal password. The resolving flag has no effect here.
        /// </summary>
        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            return connection.Terminal.Password;
        }

        public override int GetHostPort(Connection connection)
        {
            return connection.Terminal.HostPort;
        }

        public override string GetHostUserName(Connection connection)
        {
            return connection.Terminal.Username;
        }

        /// <summary>
        /// Appends ":port" only for a positive port. For example, host "srv" with port 2222 gives
        /// "srv:2222", while port 0 gives just "srv".
        /// </summary>
        public override string GetHostWithPort(Connection connection)
        {
            var port = GetHostPort(connection);
            var port1 = port > 0 ? ":" + port : string.Empty;
            return GetHost(connection) + port1;
        }

        /// <summary>
        /// The parameter string is the same host:port form that GetHostWithPort builds.
        /// </summary>
        public override string GetParameter(Connection connection)
        {
            return GetHostWithPort(connection);
        }

        /// <summary>
        /// Returns null for a null connection or one whose type is not PortForward, so the Terminal
        /// key is read only for this type.
        /// </summary>
        public override DataPrivateKey GetPrivateKey(Connection connection)
        {
            if (connection == null)
                return null;
            
            if (connection.ConnectionType != ConnectionType.PortForward)
                return null;

            return connection.Terminal.ToPrivateKey();
        }

        public override void PreparePrivateKey(Connection connection)
        {
            if (connection == null)
                return;

            // Stays null unless the key type names a linked entry or a search. Other key types go
            // straight to the personal-key check below.
            Connection privateKeyConnection = null;

            switch (connection.Terminal.PrivateKeyType)
            {
                // Connection and ConnectionOverride both look up the entry by
                // PrivateKeyConnectionID in the current data source. A missing entry leaves the
                // value null.
                case PrivateKeyType.Connection:
                case PrivateKeyType.ConnectionOverride:
                    {
                        privateKeyConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(connection.PrivateKeyConnectionID);
                        break;
                    }
                case PrivateKeyType.Search:
                    {
                        // Search looks for the key entry in the user vault by
                        // PrivateKeySearchString.
                        privateKeyConnection = PrivateKeyManager.FindPrivateKeyInUserVault(connection.PrivateKeySearchString);
                        break;
                    }
                default: break;
            }

            if (privateKeyConnection != null)
            {
                // When the found entry is an external credential, no key data is copied. Only a
                // resolved user name and password are applied, and a null resolution leaves the
                // connection unchanged.
                if (PrivateKeyManager.IsExternalCredential(privateKeyConnection))
                {
                    // The private key override is applied to the result of Copy, not to the entry
                    // returned by the lookup.
                    privateKeyConnection = privateKeyConnection.Copy();
                    Kernel.ConnectionOverrideService.ApplyOverride(privateKeyConnection, OverrideMode.PrivateKeyOverride, true);
                    var authent = CredentialTypeManager.ResolveCredentials(privateKeyConnection, connection, CredentialRepositoryDestination.ForPrivateKey, CredentialResolveMode.WhenNecessary, true);

                    if (authent == null)
                        return;

                    // Only non-empty resolved values replace HostUserName and HostPassword, so an
                    // empty resolved user name keeps the connection's existing one.
                    if (!string.IsNullOrEmpty(authent.UserName))
                        connection.HostUserName = authent.UserName;
                    if (!string.IsNullOrEmpty(authent.Password))
                        connection.HostPassword = authent.Password;
                    return;
                }

                privateKeyConnection = privateKeyConnection.Copy();
                Kernel.ConnectionOverrideService.ApplyOverride(privateKeyConnection, OverrideMode.PrivateKeyOverride, true);
                // All five key fields are copied onto Terminal, including PrivateKeyType. After
                // this call the key type is whatever the linked entry holds, no longer Connection,
                // ConnectionOverride or Search.
                connection.Terminal.PrivateKeyType = privateKeyConnection.Credentials.PrivateKeyType;
                connection.Terminal.PrivateKeyData = privateKeyConnection.Credentials.PrivateKeyData;
                connection.Terminal.PrivateKeyFileName = privateKeyConnection.Credentials.PrivateKeyFileName;
                connection.Terminal.PrivateKeyPassPhrase = privateKeyConnection.Credentials.PrivateKeyPassPhrase;
                connection.Terminal.PrivateKeyPromptForPassPhrase = privateKeyConnection.Credentials.PrivateKeyPromptForPassPhrase;

                // The override user name and password replace the host ones only when they are
                // non-empty.
                if (!string.IsNullOrEmpty(privateKeyConnection.Credentials.PrivateKeyOverrideUsername))
                    connection.HostUserName = privateKeyConnection.Credentials.PrivateKeyOverrideUsername;
                if (!string.IsNullOrEmpty(privateKeyConnection.Credentials.PrivateKeyOverridePassword))
                    connection.HostPassword = privateKeyConnection.Credentials.PrivateKeyOverridePassword;

                return;
            }

            // Reached only when no entry was found. A Connection or Search type whose entry is
            // missing falls through here unchanged. MyPersonalKey is filled from the template
            // service's key with the same field copy and non-empty override rules as a linked
            // entry.
            if (connection.Terminal.PrivateKeyType == PrivateKeyType.MyPersonalKey)
            {
                var tempConnection = Kernel.TemplateService.CreateMyPersonalPrivateKey(false);
                connection.Terminal.PrivateKeyType = tempConnection.Credentials.PrivateKeyType;
                connection.Terminal.PrivateKeyData = tempConnection.Credentials.PrivateKeyData;
                connection.Terminal.PrivateKeyFileName = tempConnection.Credentials.PrivateKeyFileName;
                connection.Terminal.PrivateKeyPassPhrase = tempConnection.Credentials.PrivateKeyPassPhrase;
                connection.Terminal.PrivateKeyPromptForPassPhrase = tempConnection.Credentials.PrivateKeyPromptForPassPhrase;

                if (!string.IsNullOrEmpty(tempConnection.Credentials.PrivateKeyOverrideUsername))
                    connection.HostUserName = tempConnection.Credentials.PrivateKeyOverrideUsername;
                if (!string.IsNullOrEmpty(tempConnection.Credentials.PrivateKeyOverridePassword))
                    connection.HostPassword = tempConnection.Credentials.PrivateKeyOverridePassword;
                return;
            }
        }

        /// <summary>
        /// The setters return without change for a null connection. SetHostPassword reports that
        /// case as false.
        /// </summary>
        public override void SetHost(Connection connection, string host)
        {
            if (connection == null)
                return;

            connection.Terminal.Host = host;
        }

        public override void SetHostDomain(Connection connection, string domain)
        {
            if (connection == null)
                return;

            connection.Terminal.Domain = domain;
        }

        public override bool SetHostPassword(Connection connection, string password)
        {
            if (connection == null)
                return false;

            connection.Terminal.Password = password;

            return true;
        }

        public override void SetHostPort(Connection connection, int port)
        {
            if (connection == null)
                return;

            // Negative ports are ignored. When SetHostWithPort gets -1, the default it passes to
            // ExtractPort, the stored port is left untouched.
            if (port < 0)
                return;

            connection.Terminal.HostPort = port;
        }

        public override void SetHostUserName(Connection connection, string username)
        {
            if (connection == null)
                return;

            connection.Terminal.Username = username;
        }

        public override void SetHostWithPort(Connection connection, string host)
        {
            // TrimPort's result becomes the host, then ExtractPort's result becomes the port. Both
            // go through the null-checked setters above.
            SetHost(connection, BusinessManager.HelperService.TrimPort(host));
            SetHostPort(connection, BusinessManager.HelperService.ExtractPort(host, -1));
        }

        /// <summary>
        /// Like GetPrivateKey, this writes only for a non-null PortForward connection and silently
        /// ignores other types.
        /// </summary>
        public override void SetPrivateKey(Connection connection, DataPrivateKey dataPrivateKey)
        {
            if (connection == null)
                return;

            if (connection.ConnectionType != ConnectionType.PortForward)
                return;

            connection.Terminal.SetPrivateKey(dataPrivateKey);
        }
    }
}
