/*
 * Static pass-through to TwoFactorService that validates two-factor info either against a given
 * data source or in server mode, returning the service's bool.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class TwoFactorManager
    {
        internal static bool ValidateDataSourceMode(TwoFactorInfo info, Business.DataSources.BaseConnectionDataSource dataSource)
            => TwoFactorService.ValidateDataSourceMode(info, dataSource);

        internal static bool ValidateServerMode(TwoFactorInfo info)
            => TwoFactorService.ValidateServerMode(info);
    }
}
