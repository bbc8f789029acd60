using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Inventory Report session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class InventoryReportConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public InventoryReportConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_InventoryReport, ConnectionType.InventoryReport, SvgNames.Spreadsheet)
        {
            SupportCredentials = false;
        }
    }
}
