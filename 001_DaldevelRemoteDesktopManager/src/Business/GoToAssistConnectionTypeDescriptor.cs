using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The GoToAssist session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class GoToAssistConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public GoToAssistConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_GoToAssist, ConnectionType.GoToAssist, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
