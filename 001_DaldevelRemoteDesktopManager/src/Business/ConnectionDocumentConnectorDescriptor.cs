/*
 * Builds the HTML overview rows for an entry that holds a document, and passes connector creation
 * to the descriptor of the entry's document type. ExportToHtml adds, in order: the host, an
 * optional IP and folder, alternate hosts, the password when present, and the server links.
 * CreateConnector looks up the document type by type and subtype and returns null when there is no
 * match.
 */
using System;
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ConnectionDocumentConnectorDescriptor : ConnectionConnectorDescriptor
    {
        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            // Missing input gives an empty array rather than null.
            if (connection == null || parameters == null)
                return Array.Empty<OverviewRow>();

            var content = new System.Collections.Generic.List<OverviewRow>();

            // The port is shown with the host only when it is set and differs from the default.
            // Example: port 8443 with a default of 443 shows the host with its port; port 443 or a
            // negative port shows the host alone.
            var port = this.Descriptor.GetHostPort(connection);
            content.Add(new OverviewRow()
            {
                ClassName = "Host",
                Label = Properties.UIResources.lblHost,
                Value = port >= 0 && port != ConnectionTypeManager.GetDefaultPort(connection) ? ConnectionTypeManager.GetHostWithPort(connection) : ConnectionTypeManager.GetHost(connection)
            });

            // The IP row is added only for Computer entries whose group details resolve to a
            // GroupComputerConnectionTypeDescriptor. It also uses the Host class.
            if (connection.ConnectionType == ConnectionType.Computer && GroupConnectionTypeManager.Find(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType) is GroupComputerConnectionTypeDescriptor)
            {
                content.Add(new OverviewRow()
                {
                    ClassName = "Host",
                    Label = Properties.UIResources.lblIP,
                    Value = connection.GroupDetails.IP
                });
            }

            // File explorer types add their folder under the Host class as well.
            if (ConnectionTypeManager.Find(connection) is FileExplorerConnectionTypeDescriptor)
            {
                content.Add(new OverviewRow()
                {
                    ClassName = "Host",
                    Label = Properties.UIResources.lblFolder,
                    Value = connection.FileExplorer.Folder
                });
            }
            
            // This row is always added. With no alternate hosts, its value is an empty string.
            content.Add(new OverviewRow()
            {
                ClassName = "AlternateHost",
                Label = Properties.UIResources.lblAlternateHost,
                Value = string.Join(", ", connection.AlternateHostList)
            });

            // The password row is left out in shared viewing, and when no password is present.
            if (parameters.Mode != HtmlExportMode.SharedViewing)
            {
                var pwd = ConnectionTypeManager.GetHostPassword(connection, false);
                if (!string.IsNullOrEmpty(pwd))
                {
                    // The last argument decides whether the row may reveal the password: revealing
                    // must not be disabled, and AllowRevealPassword must pass for this entry.
                    // parameters.Password is passed through unchanged.
                    content.Add(new OverviewRowPassword(Properties.UIResources.lblPassword, pwd, parameters.Password, parameters.Mode != HtmlExportMode.SharedViewing && !SecurityManager.RevealPasswordDisabled && SecurityManager.AllowRevealPassword(connection, false)));
                }
            }

            ExportToHtmlCustom(connection, parameters);
            
            // If either URL is set, both link rows are added, so one of them may have an empty
            // value and href.
            if (!string.IsNullOrWhiteSpace(connection.MetaInformation.ServerHomePageUrl) || !string.IsNullOrWhiteSpace(connection.MetaInformation.ServerRemoteManagementUrl))
            {
                content.Add(new OverviewRowHref()
                {
                    ClassName = "ServerHomePageUrl",
                    Label = Properties.UIResources.mnuServerHomePage,
                    Value = connection.MetaInformation.ServerHomePageUrl,
                    Href = connection.MetaInformation.ServerHomePageUrl,
                    ButtonSvg = ImageResources.GetSvgRaw(Managers.SvgNames.Home, ImagePaletteType.Light)
                });
            
                content.Add(new OverviewRowHref()
                {
                    ClassName = "ServerRemoteManagementUrl",
                    Label = Properties.UIResources.mnuServerRemoteManagement,
                    Value = connection.MetaInformation.ServerRemoteManagementUrl,
                    Href = connection.MetaInformation.ServerRemoteManagementUrl,
                    ButtonSvg = ImageResources.GetSvgRaw(Managers.SvgNames.HomeManagement, ImagePaletteType.Light)
                });
            }
      
            return content.ToArray();
        }

        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            // The document type service is cast to its generic interface so Find can be called
            // with the document type and subtype. The descriptor it returns builds the connector
            // from the same connection and mode.
            var documentTypeDescriptor = ((Services.IBaseConnectionTypeService<DocumentConnectionType, DocumentTypeDescriptor>)Kernel.DocumentTypeService).Find(connection.Document.DocumentType,connection.Document.ConnectionSubType);

            // When no document type matches, no connector is built and the caller gets null.
            if (documentTypeDescriptor == null)
                return null;

            return documentTypeDescriptor.CreateConnector(connection, openConnectionMode);
        }
    }
}
