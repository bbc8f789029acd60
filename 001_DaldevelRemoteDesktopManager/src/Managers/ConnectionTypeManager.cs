/*
 * Gives the managers one static place to reach the per-type host details of an entry (host, port,
 * password, private key) and the list of type descriptors, each call handing its arguments
 * straight to ConnectionTypeService.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through to ConnectionTypeService.
    /// </summary>
    static class ConnectionTypeManager
    {
        internal static ConnectionTypeDescriptor[] Descriptors => ConnectionTypeService.Descriptors;

        internal static ConnectionTypeDescriptor Find(Connection connection) => ConnectionTypeService.Find(connection);

        internal static int GetDefaultPort(Connection connection) => ConnectionTypeService.GetDefaultPort(connection);

        internal static string GetHost(Connection connection) => ConnectionTypeService.GetHost(connection);

        /// <summary>
        /// Callers that omit resolving get true, the same value CredentialTypeManager passes when
        /// it calls ConnectionTypeService directly.
        /// </summary>
        internal static string GetHostPassword(Connection connection, bool resolving = true) => ConnectionTypeService.GetHostPassword(connection, resolving);

        internal static string GetHostWithPort(Connection connection) => ConnectionTypeService.GetHostWithPort(connection);

        /// <summary>
        /// The prepare flag goes through unchanged; ConnectionTypeService decides its effect.
        /// </summary>
        internal static DataPrivateKey GetPrivateKey(Connection connection, bool prepare) => ConnectionTypeService.GetPrivateKey(connection, prepare);

        internal static void SetPrivateKey(Connection connection, DataPrivateKey dataPrivateKey) => ConnectionTypeService.SetPrivateKey(connection, dataPrivateKey);
    }
}
