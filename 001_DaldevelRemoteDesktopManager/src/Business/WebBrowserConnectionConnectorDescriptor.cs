/*
 * Builds the HTML overview rows for web browser entries and picks their connector. ExportToHtml
 * lists the website, host and alternate hosts. It adds user, domain and password rows only when
 * the descriptor supports credentials and credential info is found for the export mode. Equivalent
 * URLs follow, then rows from ExportToHtmlCustom, and finally the two server links.
 * CreateConnector folds the open mode and the entry's own embedded setting into one flag and
 * leaves the choice of connector to the factory.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.NDM3.Core;
using Daldevel.RemoteDesktopManager.Properties;
using Newtonsoft.Json;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WebBrowserConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            List<OverviewRow> rows = new List<OverviewRow>();

            // The site URL is both the shown value and the link target of the first row.
            rows.Add(new OverviewRowHref
            {
                ClassName = "URL",
                Label = UIResources.lblWebsite,
                Value = connection.WebBrowserUrl,
                Href = connection.WebBrowserUrl,
                ButtonSvg = ImageResources.GetSvgRaw(SvgNames.OpenWeb),
            });

            rows.Add(new OverviewRow
            {
                ClassName = "Host",
                Label = UIResources.lblHost,
                Value = ConnectionTypeManager.GetHost(connection)
            });

            // Alternate hosts are joined with a comma and a space, e.g. ["a","b"] gives "a, b"; an
            // empty list gives an empty value.
            rows.Add(new OverviewRow
            {
                ClassName = "AlternateHost",
                Label = UIResources.lblAlternateHost,
                Value = String.Join(", ", connection.AlternateHostList)
            });

            if (this.Descriptor.SupportCredentials)
            {
                // The credential info depends on the export mode; when none is returned, all three
                // credential rows are left out rather than shown empty.
                CredentialInfo credentialInfo = GetCredentialInfo(connection, parameters.Mode);

                if (credentialInfo != null)
                {
                    rows.Add(new OverviewRow
                    {
                        ClassName = "UserName",
                        Label = UIResources.lblUserName,
                        Value = credentialInfo.UserName
                    });
                    rows.Add(new OverviewRow
                    {
                        ClassName = "Domain",
                        Label = UIResources.lblDomain,
                        Value = credentialInfo.Domain
                    });
                    // The password can be revealed only outside PDF exports, when revealing is not
                    // disabled globally and this connection allows it.
                    rows.Add(new OverviewRowPassword(UIResources.lblPassword,
                        credentialInfo.Password,
                        parameters.Password,
                        parameters.Mode != HtmlExportMode.Pdf && !SecurityManager.RevealPasswordDisabled && SecurityManager.AllowRevealPassword(connection, false)));
                }
            }

            rows.Add(new OverviewRow
            {
                ClassName = "EquivalentUrls",
                Label = UIResources.lblEquivalentURLs,
                Value = DataEntryConnection.GetEquivalentUrlDescription(connection.Web.EquivalentUrlItems)
            });

            // Custom rows go after the built-in rows and before the server links, which fixes
            // their place in the exported overview.
            rows.AddRange(ExportToHtmlCustom(connection, parameters));

            // Both server link rows are added together when either URL has text, so one of them
            // can appear with an empty value.
            if (!String.IsNullOrWhiteSpace(connection.MetaInformation.ServerHomePageUrl) 
                || !String.IsNullOrWhiteSpace(connection.MetaInformation.ServerRemoteManagementUrl))
            {
                rows.Add(new OverviewRowHref
                {
                    ClassName = "ServerHomePageUrl",
                    Label = UIResources.mnuServerHomePage,
                    Value = connection.MetaInformation.ServerHomePageUrl,
                    Href = connection.MetaInformation.ServerHomePageUrl,
                    ButtonSvg = ImageResources.GetSvgRaw(SvgNames.Home, ImagePaletteType.BlueWithWhite),
                });

                rows.Add(new OverviewRowHref
                {
                    ClassName = "ServerRemoteManagementUrl",
                    Label = UIResources.mnuServerRemoteManagement,
                    Value = connection.MetaInformation.ServerRemoteManagementUrl,
                    Href = connection.MetaInformation.ServerRemoteManagementUrl,
                    ButtonSvg = ImageResources.GetSvgRaw(SvgNames.HomeManagement, ImagePaletteType.BlueWithWhite),
                });
            }

            return rows.ToArray();
        }

        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            // An explicit external open always opens externally.
            bool openEmbedded = false;
            if (openConnectionMode != OpenConnectionMode.ExternalApplication)
            {
                // Either the entry's OpenEmbedded setting or an ExecuteEmbedded request is enough;
                // a default open of an entry with OpenEmbedded false stays external.
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.ExecuteEmbedded)
                    openEmbedded = true;
            }

            // The factory receives only the descriptor and the flag, not the connection or the
            // open mode.
            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, openEmbedded);
        }
    }
}
