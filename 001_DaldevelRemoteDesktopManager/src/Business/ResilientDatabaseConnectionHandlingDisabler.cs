/*
 * Turns off SQL Server resilient connection handling for the lifetime of an instance. It raises a
 * shared static counter on construction and lowers it on Dispose, so nested uses stack.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ResilientDatabaseConnectionHandlingDisabler: IDisposable
    {
        public ResilientDatabaseConnectionHandlingDisabler()
        {
            Business.DataSources.SQLServerConnectionDataSource.DisableResilientDatabaseConnectionHandling++;
        }

        public void Dispose()
        {
            Business.DataSources.SQLServerConnectionDataSource.DisableResilientDatabaseConnectionHandling--;

            // Clamps the counter at zero so an extra Dispose cannot push it negative.
            if (Business.DataSources.SQLServerConnectionDataSource.DisableResilientDatabaseConnectionHandling < 0)
                Business.DataSources.SQLServerConnectionDataSource.DisableResilientDatabaseConnectionHandling = 0;
        }
    }
}
