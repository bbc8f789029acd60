/*
 * Inherits all of BaseConnectionDataSource, overriding only DataSourceType so callers can tell
 * this kind apart.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class DaldevelOnlineDriveConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.DaldevelOnlineDrive;
    }
}
