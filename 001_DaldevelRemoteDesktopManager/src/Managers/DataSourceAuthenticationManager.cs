using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The sign-in state of data sources kept outside their own settings.
    /// </summary>
    static class DataSourceAuthenticationManager
    {
        /// <summary>
        /// Forgets what the last sign-in left: the script password and a cancelled sign-in, so
        /// the next one starts anew.
        /// </summary>
        internal static void Logoff(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            dataSource.ScriptingApplicationPassword = null;
            dataSource.UserCancelled = false;
        }
    }
}
