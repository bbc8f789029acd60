using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The actions run on entries.
    /// </summary>
    public static class ActionService
    {
        /// <summary>
        /// The value as it is used: decrypted by the current data source when it keeps it
        /// encrypted (a Hub), then its variables expanded.
        /// </summary>
        public static string ResolveSensitiveOrPassword(Connection connection, string value)
            => VariableManager.ExpandVariables(ConnectionService.DataSource?.ResolveSensitiveOrPassword(connection, value) ?? value);
    }
}
