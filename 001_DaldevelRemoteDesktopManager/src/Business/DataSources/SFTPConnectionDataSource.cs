/*
 * Declares a serializable connection data source of the SFTP kind, adding nothing else.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class SFTPConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.SFTP;
    }
}
