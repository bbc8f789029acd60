/*
 * Marks a data source as a Wayk Business online vault; the base class supplies everything else.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class WaykConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.WaykBusinessOnlineVault;
    }
}
