using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Interfaces;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Turns entries and settings into what a server takes.
    /// </summary>
    public static class RDMSBusinessHelper
    {
        /// <summary>
        /// The entry as the server keeps it: its saved form encrypted by the security provider,
        /// in its own vault or else the data source's.
        /// </summary>
        public static ConnectionInfoEntity ToConnectionInfoEntity(RDMSConnectionDataSource dataSource, Connection connection, ISecurityProvider securityProvider)
        {
            var repositoryID = string.IsNullOrEmpty(connection.RepositoryID) ? dataSource.RepositoryID : connection.RepositoryID;

            return new ConnectionInfoEntity
            {
                ID = connection.ID,
                RepositoryID = repositoryID.ToGuid(),
                Data = securityProvider.Encrypt(SerializationManager.SaveObjectToString(connection)),
                SecurityGroup = connection.SecurityGroup,
                IsPrivate = connection.IsPrivate,
                MetaData = new ConnectionMetaDataEntity { Name = connection.Name, Group = connection.Group, ConnectionType = connection.ConnectionType },
            };
        }

        public static ConnectionInfoEntity[] ToConnectionInfos(RDMSConnectionDataSource dataSource, Connection[] connections, ISecurityProvider securityProvider)
            => connections.Select(c => ToConnectionInfoEntity(dataSource, c, securityProvider)).ToArray();

        public static DataSourceSettingsEntity ToDataSourceSettingsEntity(DataSourceSettings dataSourceSettings)
            => new DataSourceSettingsEntity { Settings = SerializationManager.SaveObjectToString(dataSourceSettings ?? new DataSourceSettings()) };
    }
}
