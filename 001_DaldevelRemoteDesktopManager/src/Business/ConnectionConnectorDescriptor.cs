/*
 * Describes how one connection type is opened and shown. The public CreateConnector hands the
 * kernel's connector factory to a virtual overload, and SelectConnector picks between an external
 * and an embedded connector. ExportToHtml builds a connection's overview rows in a fixed order:
 * host, then folder or group IP, alternate hosts, credentials, rows from ExportToHtmlCustom, and
 * server URLs. Before returning, it drops every row whose Value is null or empty. Descriptor must
 * be assigned before HtmlStyleName, CreateConnector or ExportToHtml run, since each one
 * dereferences it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ConnectionConnectorDescriptor : IConnectionConnectorDescriptor
    {
        public ConnectionTypeDescriptor Descriptor { get; set; }

        /// <summary>
        /// Joins type and subtype into one style name; a null SubType adds nothing to the string.
        /// </summary>
        public string HtmlStyleName => Descriptor.ConnectionType + Descriptor.SubType;

        /// <summary>
        /// Virtual so a subclass can act when a connection closes; the base does nothing.
        /// </summary>
        public virtual void AfterClose(ConnectionResult connectionResult)
        {
        }

        public void AfterConnect(Connection connection)
        {
        }

        public BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            // Goes through the protected overload, so subclasses can change how the connector is
            // built while callers keep this signature.
            return CreateConnector(Kernel.ConnectorFactory, connection, openConnectionMode);
        }

        public virtual OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            var rows = new List<OverviewRow>();
            // The type is looked up from the connection itself here, while the port and credential
            // support below come from Descriptor.
            var connectionTypeDescriptor = ConnectionTypeManager.Find(connection);

            // When either the data-source setting or the policy hides RDP ports, an RDP host is
            // shown without its port, whatever the port value is.
            if (connectionTypeDescriptor is RDPConnectionTypeDescriptor
                && (ConnectionManager.DataSourceSettings.HidePortInRDP || PolicyManager.Policy.HidePortInRDP))
            {
                rows.Add(new OverviewRow
                {
                    ClassName = "Host",
                    Label = UIResources.lblHost,
                    Value = ConnectionTypeManager.GetHost(connection)
                });
            }
            else
            {
                var hostPort = Descriptor.GetHostPort(connection);

                // Example: a port of -1, or a port equal to the connection's default port, shows
                // the bare host; any other port shows the host with its port.
                rows.Add(new OverviewRow
                {
                    ClassName = "Host",
                    Label = UIResources.lblHost,
                    Value = hostPort < 0 || hostPort == ConnectionTypeManager.GetDefaultPort(connection)
                        ? ConnectionTypeManager.GetHost(connection)
                        : ConnectionTypeManager.GetHostWithPort(connection)
                });
            }

            if (connectionTypeDescriptor is FileExplorerConnectionTypeDescriptor)
            {
                rows.Add(new OverviewRow
                {
                    ClassName = "Host",
                    Label = UIResources.lblFolder,
                    Value = connection.FileExplorer.Folder
                });
            }
            else if (connection.ConnectionType == ConnectionType.Group
                     && GroupConnectionTypeManager.Find(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType) is GroupComputerConnectionTypeDescriptor)
            {
                // A group whose group descriptor is the computer kind lists the group's IP as a
                // second Host row.
                rows.Add(new OverviewRow
                {
                    ClassName = "Host",
                    Label = UIResources.lblHost,
                    Value = connection.GroupDetails.IP
                });
            }

            // Added every time; an empty AlternateHostList joins to an empty string, and the final
            // filter then removes the row.
            rows.Add(new OverviewRow
            {
                ClassName = "Host",
                Label = UIResources.lblAlternateHost,
                Value = string.Join(", ", connection.AlternateHostList)
            });

            if (Descriptor.SupportCredentials)
            {
                // Null when nothing is resolved, and then no user name, domain or password rows
                // appear.
                var credentialInfo = GetCredentialInfo(connection, parameters.Mode);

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

                    // Passwords can never be revealed in Overview mode; in the other modes, both
                    // the global reveal switch and the per-connection permission must allow it.
                    var canViewPwd = parameters.Mode != HtmlExportMode.Overview
                                  && !SecurityManager.RevealPasswordDisabled
                                  && SecurityManager.AllowRevealPassword(connection, false);
                    rows.Add(new OverviewRowPassword(UIResources.lblPassword, credentialInfo.Password, parameters.Password, canViewPwd));
                }

                if (!string.IsNullOrEmpty(connection.CredentialPrivateVaultSearchString))
                {
                    rows.Add(new OverviewRow
                    {
                        ClassName = "UserVaultString",
                        Label = UIResources.gbFindByNameValue,
                        Value = connection.CredentialPrivateVaultSearchString
                    });
                }
            }

            // Subclass rows go between the credential rows and the URL rows.
            rows.AddRange(ExportToHtmlCustom(connection, parameters));

            ConnectionMetaInformation mi2 = connection.MetaInformation;

            // Both URL rows are added when either URL is set, and the blank one is dropped later.
            // For example, a home page alone yields only the home page row.
            if (!string.IsNullOrWhiteSpace(mi2.ServerHomePageUrl) || !string.IsNullOrWhiteSpace(mi2.ServerRemoteManagementUrl))
            {
                rows.Add(new OverviewRowHref
                {
                    ClassName = "ServerHomePageUrl",
                    Label = UIResources.mnuServerHomePage,
                    Value = mi2.ServerHomePageUrl,
                    Href = mi2.ServerHomePageUrl,
                    ButtonSvg = ImageResources.GetSvgRaw(SvgNames.Home, ImagePaletteType.Color_24)
                });

                rows.Add(new OverviewRowHref
                {
                    ClassName = "ServerRemoteManagementUrl",
                    Label = UIResources.mnuServerRemoteManagement,
                    Value = mi2.ServerRemoteManagementUrl,
                    Href = mi2.ServerRemoteManagementUrl,
                    ButtonSvg = ImageResources.GetSvgRaw(SvgNames.HomeManagement, ImagePaletteType.Color_24)
                });
            }

            // Rows are filtered by Value only, so a row that has a label but no value never
            // reaches the HTML.
            return rows.Where(x => !string.IsNullOrEmpty(x.Value)).ToArray();
        }

        public global::RemoteDesktopManager.AddOn.CredentialInfo GetCredentialInfo(Connection connection, HtmlExportMode exportMode)
        {
            var credentialInfo = new global::RemoteDesktopManager.AddOn.CredentialInfo();

            // With an Overview export and resolving enabled, the processed credentials are
            // returned as they come, skipping the emptiness check further down.
            if (exportMode == HtmlExportMode.Overview
                && ConnectionManager.DataSourceSettings.ResolveCredentialsInOverview)
            {
                credentialInfo = CredentialTypeManager.GetProcessedCredentials(connection, DataEntryConnectionType.Username);
                return credentialInfo;
            }

            var credentialTypeDescriptor = CredentialTypeManager.Find(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);

            // External credential types return the new, unfilled object rather than null, so
            // ExportToHtml still enters its credential branch.
            if (credentialTypeDescriptor?.Category == CredentialCategory.External)
            {
                return credentialInfo;
            }

            credentialInfo.UserName = Kernel.ConnectionTypeService.GetHostUserName(connection, false);
            credentialInfo.Domain = Kernel.ConnectionTypeService.GetHostDomain(connection, false);
            credentialInfo.Password = Kernel.ConnectionTypeService.GetHostPassword(connection, false);

            // When user name, domain and password are all empty, the caller gets null and adds no
            // credential rows.
            if (string.IsNullOrEmpty(credentialInfo.UserName) && string.IsNullOrEmpty(credentialInfo.Domain) &&
                string.IsNullOrEmpty(credentialInfo.Password))
            {
                return null;
            }

            return credentialInfo;
        }

        public BaseConnector SelectConnector(Connection connection, OpenConnectionMode openConnectionMode, BaseConnector externalConnector, BaseConnector embeddedConnector)
        {
            // An explicit External or Embedded mode decides; any other mode falls back to the
            // connection's OpenEmbedded flag.
            switch (openConnectionMode)
            {
                case OpenConnectionMode.External:
                    return externalConnector;
                case OpenConnectionMode.Embedded:
                    return embeddedConnector;
            }

            return connection.OpenEmbedded ? embeddedConnector : externalConnector;
        }

        protected virtual BaseConnector CreateConnector(Core.IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            // The default ignores the connection and the open mode and asks the factory for a
            // connector by Descriptor alone.
            return connectorFactory.ConnectorForConnectionTypeDescriptor(Descriptor, false, null);
        }

        protected virtual OverviewRow[] ExportToHtmlCustom(Connection connection, HtmlExportParameters parameters)
        {
            // Empty by default, so the base export adds no type-specific rows.
            return Array.Empty<OverviewRow>();
        }
    }
}
