using System;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A data source that must be left: it cannot go on, online or offline.
    /// </summary>
    public class DisconnectConnectionException : Exception
    {
        public DisconnectConnectionException(string message, BaseConnectionDataSource dataSource, bool showMessage)
            : base(message)
        {
            this.DataSource = dataSource;
            this.ShowMessage = showMessage;
        }

        public BaseConnectionDataSource DataSource { get; }

        public bool ShowMessage { get; }
    }
}
