/*
 * Adds nothing beyond a DataSourceType override returning RDMO; all else is inherited from
 * BaseConnectionDataSource.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class RDMOConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.RDMO;
    }
}
