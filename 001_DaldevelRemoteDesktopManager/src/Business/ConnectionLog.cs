using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One line of an entry's activity log: when, who, and what was done.
    /// </summary>
    public class ConnectionLog
    {
        public DateTime Date { get; set; }

        public string UserName { get; set; }

        public string Message { get; set; }
    }
}
