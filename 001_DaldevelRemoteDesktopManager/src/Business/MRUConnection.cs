using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry the user opened lately, and when.
    /// </summary>
    public class MRUConnection
    {
        public MRUConnection(Connection connection)
        {
            this.Connection = connection;
        }

        public Connection Connection { get; }

        public DateTime Date { get; set; }
    }
}
