using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the entries of one connection type are opened and shown in an overview.
    /// </summary>
    public interface IConnectionConnectorDescriptor
    {
        ConnectionTypeDescriptor Descriptor { get; set; }

        string HtmlStyleName { get; }

        void AfterClose(ConnectionResult connectionResult);

        void AfterConnect(Connection connection);

        BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode);

        OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters);
    }
}
