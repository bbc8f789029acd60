using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Command Line session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class CommandLineConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CommandLineConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_CommandLine, ConnectionType.CommandLine, SvgNames.PowerShell)
        {
            ConnectionCategory = ConnectionCategory.OS;
        }
    }
}
