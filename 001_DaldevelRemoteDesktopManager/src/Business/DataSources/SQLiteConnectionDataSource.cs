using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class SQLiteConnectionDataSource : BaseConnectionDataSource
    {
        /// <summary>
        /// The path of the database file.
        /// </summary>
        public string Database { get; set; }

        public override DataSourceType DataSourceType => DataSourceType.SQLite;
    }
}
