using System;

namespace Daldevel.RemoteDesktopManager.Exceptions.ConnectionServiceExceptions
{
    /// <summary>
    /// The server of a data source does not answer; the data source may be opened offline.
    /// </summary>
    public class TryGoOfflineException : Exception
    {
        public TryGoOfflineException(string message)
            : base(message)
        {
        }

        public TryGoOfflineException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
