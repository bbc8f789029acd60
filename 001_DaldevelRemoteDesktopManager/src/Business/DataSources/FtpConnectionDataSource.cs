/*
 * Overrides nothing but DataSourceType, returning Ftp; the rest is BaseConnectionDataSource's own
 * behaviour.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class FtpConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.Ftp;
    }
}
