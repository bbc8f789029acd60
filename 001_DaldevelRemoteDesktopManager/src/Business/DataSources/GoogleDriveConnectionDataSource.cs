/*
 * A BaseConnectionDataSource subclass whose single override reports DataSourceType.GoogleDrive; it
 * is marked Serializable.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class GoogleDriveConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.GoogleDrive;
    }
}
