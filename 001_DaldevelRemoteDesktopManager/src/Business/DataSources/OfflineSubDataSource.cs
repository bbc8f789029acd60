using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The offline cache of a data source.
    /// </summary>
    public class OfflineSubDataSource : SubDataSource
    {
        /// <summary>
        /// Set while the offline cache is locked by its password.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// The offline cache is emptied when the data source is read online.
        /// </summary>
        public virtual bool ClearOfflineOnLoad => true;

        public virtual void GoOffline()
        {
        }

        public virtual void GoOnline()
        {
        }

        /// <summary>
        /// Readies the entries read from the offline cache to be used.
        /// </summary>
        public virtual void PrepareConnections(List<Connection> connections)
        {
        }
    }
}
