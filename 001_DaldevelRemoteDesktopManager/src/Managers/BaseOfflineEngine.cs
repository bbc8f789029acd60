using System;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.Models;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What a data source keeps to be opened offline: the server's facts as last read, the cache
    /// marks of its entries and the user who last signed in.
    /// </summary>
    public class BaseOfflineEngine
    {
        public BaseOfflineEngine(BaseConnectionDataSource dataSource)
        {
            this.DataSource = dataSource;
        }

        /// <summary>
        /// The cache mark of the entries kept; empty when none are kept.
        /// </summary>
        public Guid CacheID { get; set; }

        public BaseConnectionDataSource DataSource { get; }

        public DataSourceInfoEntity DataSourceInfo { get; set; }

        /// <summary>
        /// True when the entries kept are too old to be used.
        /// </summary>
        public bool IsExpired { get; set; }

        /// <summary>
        /// The hash of the password of the user who last signed in, to unlock the cache.
        /// </summary>
        public string OfflineHash { get; set; }

        public string OfflineUserName { get; set; }

        public byte[] Version { get; set; } = new byte[8];

        public WebServerInfo WebServerInfo { get; set; }

        /// <summary>
        /// The user's private vault entries kept, in their saved form.
        /// </summary>
        public string PrivateConnections { get; set; }

        public string PrivateConnectionCacheID { get; set; }

        /// <summary>
        /// The cache mark of the private vault when the cache was read, to tell whether it moved.
        /// </summary>
        public string PrivateConnectionCacheIDOriginal { get; set; }

        /// <summary>
        /// The user's overrides of entries kept, in their saved form.
        /// </summary>
        public string UserOverrides { get; set; }

        public string UserOverridesHash { get; set; }

        public string UserOverridesHashOriginal { get; set; }

        /// <summary>
        /// The vaults kept for offline use, in the data source's folder; none when none are kept.
        /// </summary>
        public RepositoryEntity[] GetOfflineRepositories()
        {
            var fileName = System.IO.Path.Combine(Kernel.FileService.GetDataSourceDirectory(this.DataSource), "Repositories.xml");
            return System.IO.File.Exists(fileName) ? SerializationManager.LoadObjectFromFile<RepositoryEntity[]>(fileName) : Array.Empty<RepositoryEntity>();
        }

        /// <summary>
        /// Keeps the vaults for offline use.
        /// </summary>
        public void SetOfflineRepositories(RepositoryEntity[] repositories)
            => SerializationManager.SaveObjectToFile(repositories ?? Array.Empty<RepositoryEntity>(), System.IO.Path.Combine(Kernel.FileService.GetDataSourceDirectory(this.DataSource), "Repositories.xml"));
    }
}
