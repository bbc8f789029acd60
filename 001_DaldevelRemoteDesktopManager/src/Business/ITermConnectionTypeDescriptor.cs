using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The iTerm2 session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class ITermConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ITermConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_ITerm, ConnectionType.ITerm, SvgNames.PowerShell)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
