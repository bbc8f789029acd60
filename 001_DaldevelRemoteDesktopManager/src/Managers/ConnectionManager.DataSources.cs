using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class ConnectionManager
    {
        /// <summary>
        /// A new entry of the type. No default template of a type is kept in this program, so
        /// <paramref name="applyDefaultTemplate"/> has none to apply.
        /// </summary>
        internal static Connection CreateConnectionInstance(ConnectionType connectionType, bool applyDefaultTemplate)
            => new Connection { ConnectionType = connectionType };
    }
}
