using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Data Report session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class DataReportConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DataReportConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_DataReport, ConnectionType.DataReport, SvgNames.Spreadsheet)
        {
            SupportCredentials = false;
        }
    }
}
