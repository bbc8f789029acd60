/*
 * Declares the data report connector descriptor. It overrides nothing, so all connector and export
 * behavior comes from ConnectionConnectorDescriptor.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Editors.Sql.DataReport;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.UserControls;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class DataReportConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
