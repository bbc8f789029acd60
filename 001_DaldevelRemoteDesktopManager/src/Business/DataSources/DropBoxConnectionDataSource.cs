/*
 * Reports DataSourceType.DropBox; every other member comes unchanged from
 * BaseConnectionDataSource, and the class is Serializable.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class DropBoxConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.DropBox;
    }
}
