/*
 * Declares the data source connector descriptor as an empty subclass. Connector creation and HTML
 * export for data source entries therefore use the base class behavior unchanged.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Sql.DbSource;
using Daldevel.RemoteDesktopManager.Business.Editors.Sql;
using Daldevel.RemoteDesktopManager.Exceptions;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class DataSourceConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}
