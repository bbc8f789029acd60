using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class EngineCurrencyManager
    {
        /// <summary>
        /// The engine of the data source <paramref name="dataSourceID"/>, or of the private vault
        /// of that ID; null when there is none.
        /// </summary>
        internal static ConnectionEngine Engine(Guid dataSourceID)
        {
            var current = DataSourceService.DataSource;
            var dataSource = current?.ID == dataSourceID ? current : DataSourceService.DataSources.FirstOrDefault(d => d.ID == dataSourceID);
            dataSource ??= current?.PrivateVaultDataSource?.ID == dataSourceID ? current.PrivateVaultDataSource : null;
            dataSource ??= DataSourceService.DataSources.Select(d => d.PrivateVaultDataSource).FirstOrDefault(p => p?.ID == dataSourceID);
            return dataSource?.Engine;
        }
    }
}
