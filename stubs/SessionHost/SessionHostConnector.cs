// Stand-in for the session programs (RDP, SSH, VNC, browsers, document viewers...): it records the opening (with the private key it is handed) and starts nothing.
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
            // The session program is handed the private key the entry signs in with, if any.
            var key = Kernel.ConnectionTypeService.GetPrivateKey(connection, false);
            var keyText = key == null ? string.Empty : $" with private key {key.PrivateKeyType} {(key.PrivateKeyType == PrivateKeyType.File ? connection.Terminal.PrivateKeyFileName : $"of {key.PrivateKeyData?.Length} characters")}";
            LogManager.LogDebug($"Opening {connection.Name} ({this.Descriptor?.Name}) {(this.Embedded ? "embedded" : "external")}{keyText}");
            return new ConnectionResult
            {
                Connection = connection,
                OriginalConnectionID = connection.ID.ToString(),
            };
        }
    }
}
