using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class SQLServerConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.SQLServer;

        /// <summary>
        /// While above 0, a lost database connection is not retried (see
        /// ResilientDatabaseConnectionHandlingDisabler).
        /// </summary>
        public static int DisableResilientDatabaseConnectionHandling { get; set; }

        /// <summary>
        /// The database is administered by a team server, whose rules it follows.
        /// </summary>
        public bool IsRDMSMode { get; set; }
    }
}
