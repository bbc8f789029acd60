/*
 * Controls how port forward entries are exported and opened. ExportToHtml writes a host row
 * followed by one table listing each configured forward. CreateConnector always asks the factory
 * for an embedded connector.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Terminal;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class NativePortForwardConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            // Null input gives an empty array. Otherwise the parameters are not read, so the
            // export mode and password options have no effect on these rows.
            if (connection == null || parameters == null)
            {
                return Array.Empty<OverviewRow>();
            }

            var rows = new List<OverviewRow>();

            rows.Add(new OverviewRow { ClassName = nameof(connection.Host), Label = UIResources.lblHost, Value = Managers.ConnectionTypeManager.GetHost(connection) });

            // The table is added even when there are no forwards, with empty rows and an empty
            // Value. Each forward becomes three cells: its localized mode, its source as
            // host:port, and its destination as host:port. Dynamic forwards get an empty
            // destination cell. For example, a forward from localhost 8080 to db 5432 shows
            // localhost:8080 and db:5432.
            rows.Add(new OverviewTable
            {
                Headers = new string[]
                {
                    UIResources.gbMode,
                    UIResources.gbSource,
                    UIResources.gbDestination
                },
                Rows = connection.Terminal.PortForwards.Select((pf) => new OverviewTable.Entry[]
                            {
                                new OverviewTable.Entry(Managers.LocalizationManager.GetEnumText(pf.Mode), false),
                                new OverviewTable.Entry($"{pf.Source}:{ pf.SourcePort}", false),
                                new OverviewTable.Entry(pf.Mode == PortForwardMode.Dynamic ? string.Empty : $"{pf.Destination}:{pf.DestinationPort}", false)
                            }).ToArray(),
                Value = connection.Terminal.PortForwards.Any() ? "Table" : string.Empty
            });

            return rows.ToArray();
        }

        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            // The connection and mode are ignored, so every open, including Preconnect, gets the
            // embedded connector.
            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, true);
        }
    }
}
