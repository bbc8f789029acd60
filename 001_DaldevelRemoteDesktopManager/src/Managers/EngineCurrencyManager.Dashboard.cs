namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class EngineCurrencyManager
    {
        /// <summary>
        /// The engine the tree shows: the private vault's while it is the current one, else the
        /// data source's.
        /// </summary>
        internal static ConnectionEngine CurrentUIEngine => PrivateConnectionManager.IsCurrent ? PrivateConnectionManager.Engine : DataSourceEngine;
    }
}
