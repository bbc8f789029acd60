using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The entries of one data source, as read from it.
    /// </summary>
    public class ConnectionEngine
    {
        public ConnectionEngine(BaseConnectionDataSource dataSource)
        {
            this.DataSource = dataSource;
        }

        public Connection[] Connections => this.InternalConnectionList.ToArray();

        public BaseConnectionDataSource DataSource { get; }

        public InternalConnectionList InternalConnectionList { get; } = new InternalConnectionList();

        /// <summary>
        /// The signed-in user, for data sources that have users.
        /// </summary>
        public UserEntity User { get; set; }

        public Connection FindConnection(string id)
            => Guid.TryParse(id, out var guid) ? this.FindConnection(guid) : null;

        public Connection FindConnection(Guid id)
            => this.InternalConnectionList.List.FirstOrDefault(c => c.ID == id);

        /// <summary>
        /// Reads the entries of the data source again.
        /// </summary>
        public void Load()
        {
            this.InternalConnectionList.Clear();
            this.InternalConnectionList.AddRange(this.DataSource.GetConnections());
            this.InternalConnectionList.Sort();
        }
    }
}
