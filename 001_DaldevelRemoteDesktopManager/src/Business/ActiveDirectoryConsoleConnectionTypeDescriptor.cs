using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Active Directory Console session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class ActiveDirectoryConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ActiveDirectoryConsoleConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_ActiveDirectoryConsole, ConnectionType.ActiveDirectoryConsole, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
