using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Applies to an entry the values that replace its own when it is used for another entry.
    /// </summary>
    public class ConnectionOverrideService
    {
        /// <summary>
        /// A private key used for another entry gives its override user name and password as the
        /// host credentials; a copy keeps the entry as it is. With <paramref name="expandVariables"/>
        /// the variables of the credentials are expanded.
        /// </summary>
        public static void ApplyOverride(Connection connection, OverrideMode overrideMode, bool expandVariables)
        {
            if (connection == null)
            {
                return;
            }

            var credentials = connection.Credentials;
            if (overrideMode == OverrideMode.PrivateKeyOverride)
            {
                if (!string.IsNullOrEmpty(credentials.PrivateKeyOverrideUsername))
                {
                    connection.HostUserName = credentials.PrivateKeyOverrideUsername;
                }

                if (!string.IsNullOrEmpty(credentials.PrivateKeyOverridePassword))
                {
                    connection.HostPassword = credentials.PrivateKeyOverridePassword;
                }
            }

            if (expandVariables)
            {
                credentials.PrivateKeyOverrideUsername = VariableManager.ExpandVariables(credentials.PrivateKeyOverrideUsername);
                credentials.PrivateKeyFileName = VariableManager.ExpandVariables(credentials.PrivateKeyFileName);
                connection.HostUserName = VariableManager.ExpandVariables(connection.HostUserName);
            }
        }
    }
}
