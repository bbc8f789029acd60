using System;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The vaults of the current data source and the one opened.
    /// </summary>
    static partial class RepositoryManager
    {
        /// <summary>
        /// The vault that holds the templates shared by all vaults.
        /// </summary>
        internal static readonly Guid GlobalRepositoryID = new Guid("6fef7a5a-1f0e-4a54-9a0c-3ed6b1d6b1a1");

        /// <summary>
        /// A vault that stands for no vault: opening it shows an empty root.
        /// </summary>
        internal static readonly Guid NoneRepositoryID = new Guid("e0d4c0b1-5e0b-4b5f-8a5a-0d2c6f2d6e11");

        /// <summary>
        /// The default vault of a data source.
        /// </summary>
        internal static string DefaultRepositoryIDString => Guid.Empty.ToString();

        /// <summary>
        /// The vaults of the current data source; none while it is not signed in.
        /// </summary>
        internal static RepositoryEntity[] Repositories => (DataSourceService.IsReadyOrOffline ? DataSourceService.DataSource.Security.GetRepositories() : null) ?? Array.Empty<RepositoryEntity>();

        internal static string RepositoryID => DataSourceService.DataSource?.RepositoryID;

        /// <summary>
        /// Opens another vault of the current data source at the next load.
        /// </summary>
        internal static void ChangeRepository(Guid repositoryID)
        {
            var dataSource = DataSourceService.DataSource;

            if (dataSource != null)
            {
                dataSource.RepositoryID = repositoryID.ToString();
                dataSource.Repository = null;
            }
        }

        internal static RepositoryEntity GetNoneRepository()
            => new RepositoryEntity { ID = NoneRepositoryID, Name = "None" };
    }
}
