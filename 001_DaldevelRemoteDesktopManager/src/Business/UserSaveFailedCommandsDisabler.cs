/*
 * Sets DisableSaveFailedCommands on the current data source's security while an instance lives and
 * clears it on Dispose. The data source is captured at construction, so Dispose acts on that same
 * one even if the current data source changes.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class UserSaveFailedCommandsDisabler : IDisposable
    {
        private readonly IDatabaseConnectionDataSource dataSource;

        public UserSaveFailedCommandsDisabler()
        {
            // A data source that is not an IDatabaseConnectionDataSource, or that has no Security,
            // makes both steps do nothing.
            this.dataSource = Kernel.DataSourceService.DataSource as IDatabaseConnectionDataSource;

            if (this.dataSource?.Security != null)
            {
                this.dataSource.Security.DisableSaveFailedCommands = true;
            }
        }

        public void Dispose()
        {
            // The flag is set to false rather than restored to its earlier value, so with nested
            // instances it is off once the inner one is disposed.
            if (this.dataSource?.Security != null)
            {
                this.dataSource.Security.DisableSaveFailedCommands = false;
            }
        }
    }
}
