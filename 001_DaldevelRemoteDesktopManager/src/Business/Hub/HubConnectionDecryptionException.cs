using System;

namespace Daldevel.RemoteDesktopManager.Business.Hub
{
    /// <summary>
    /// An entry of a hub whose secrets cannot be opened: the hub has no key for them.
    /// </summary>
    public class HubConnectionDecryptionException : Exception
    {
        public HubConnectionDecryptionException(Connection connection, string message)
            : base(message)
        {
            this.Connection = connection;
        }

        public Connection Connection { get; }
    }
}
