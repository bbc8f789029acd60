using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The AWS Console session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class AwsConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AwsConsoleConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_AwsConsole, ConnectionType.AwsConsole, SvgNames.Web)
        {
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
