using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Makes entries from the user's settings and templates.
    /// </summary>
    public class TemplateService
    {
        /// <summary>
        /// A private-key entry holding the user's personal key from "my account settings".
        /// </summary>
        public static Connection CreateMyPersonalPrivateKey(bool prompt)
        {
            var settings = DataSourceService.UserSettings;
            var connection = new Connection { ConnectionType = ConnectionType.PrivateKey, Name = "My Personal Private Key" };
            connection.Credentials.CredentialType = CredentialResolverConnectionType.PrivateKey;
            connection.Credentials.PrivateKeyType = string.IsNullOrEmpty(settings.MyPersonalPrivateKeyData) ? PrivateKeyType.None : PrivateKeyType.Data;
            connection.Credentials.PrivateKeyData = settings.MyPersonalPrivateKeyData;
            connection.Credentials.PrivateKeyPassPhrase = settings.MyPersonalPrivateKeyPassPhrase;
            connection.Credentials.PrivateKeyOverrideUsername = settings.MyPersonalPrivateKeyUsername;
            return connection;
        }
    }
}
