using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The BeyondTrust Password Safe Console session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class BeyondTrustPasswordSafeConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public BeyondTrustPasswordSafeConsoleConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_BeyondTrustPasswordSafeConsole, ConnectionType.BeyondTrustPasswordSafeConsole, SvgNames.BeyondTrustPasswordSafe)
        {
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
