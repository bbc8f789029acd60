// Stand-in for the session programs (RDP, SSH, VNC, browsers, document viewers...): it records the opening and starts nothing.
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    /// <summary>
    /// Opens an entry in the program that shows its type, in a tab (embedded) or outside. The
    /// programs are hosts that are not part of this build: the opening is logged and returned with
    /// no process.
    /// </summary>
    public class SessionHostConnector : BaseConnector
    {
        public SessionHostConnector(BaseConnectionTypeDescriptor descriptor, bool embedded, object parameter)
            : base(descriptor, embedded, parameter)
        {
        }

        public override ConnectionResult Connect(Connection connection)
        {
            LogManager.LogDebug($"Opening {connection.Name} ({this.Descriptor?.Name}) {(this.Embedded ? "embedded" : "external")}");
            return new ConnectionResult
            {
                Connection = connection,
                OriginalConnectionID = connection.ID.ToString(),
            };
        }
    }
}
