using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// An opened entry: the entry as opened, the ID of the stored entry it came from, and the
    /// process that shows it when it runs outside the program.
    /// </summary>
    public class ConnectionResult
    {
        public Connection Connection { get; set; }

        public string OriginalConnectionID { get; set; }

        public Process Process { get; set; }
    }
}
