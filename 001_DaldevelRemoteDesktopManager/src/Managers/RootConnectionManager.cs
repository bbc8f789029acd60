using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The root entries of data sources.
    /// </summary>
    static partial class RootConnectionManager
    {
        /// <summary>
        /// The root of the "none" vault, which holds nothing.
        /// </summary>
        internal static Connection CreateNoneRootConnection()
            => new Connection { ConnectionType = ConnectionType.RootConnection, Name = "None", RepositoryID = RepositoryManager.NoneRepositoryID.ToString() };
    }
}
