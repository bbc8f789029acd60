/*
 * Same as BaseConnectionDataSource except that DataSourceType yields MySQL; the class is marked
 * Serializable.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class MySQLConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.MySQL;
    }
}
