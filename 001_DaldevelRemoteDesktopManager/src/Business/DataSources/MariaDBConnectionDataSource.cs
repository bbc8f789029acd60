/*
 * Returns DataSourceType.MariaDB from its one override and otherwise behaves exactly as
 * BaseConnectionDataSource.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class MariaDBConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.MariaDB;
    }
}
