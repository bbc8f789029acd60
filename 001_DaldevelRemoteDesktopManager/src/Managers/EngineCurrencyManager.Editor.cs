namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class EngineCurrencyManager
    {
        /// <summary>
        /// The engine of the user's private vault; null when there is none.
        /// </summary>
        internal static ConnectionEngine PrivateVaultEngine => PrivateConnectionManager.Engine;
    }
}
