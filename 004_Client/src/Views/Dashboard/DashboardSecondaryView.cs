namespace Client.Views.Dashboard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Client.Controls;
    using Client.Enums;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Forms;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// Provides the right side of the dashboard used to display details about a selected <see cref="Connection"/>.
    /// </summary>
    public class DashboardSecondaryView : Box
    {
        /// <summary>
        /// The notebook that holds the different views.
        /// </summary>
        [Builder.Object]
        private readonly Gtk.Notebook notebookViews = null;
        /// <summary>
        /// The views option type for the current secondary view instance.
        /// </summary>
        private readonly List<DashboardViewsOption> dashboardViews;
        /// <summary>
        /// The web view pane widget to display the details of the <see cref="Connection"/>.
        /// </summary>
        private WebView webView;

        /// <summary>
        /// The view to display the <see cref="ConnectionLog"/> activities of the selected <see cref="Connection"/>.
        /// </summary>
        private readonly Box boxLogs = new Box(Orientation.Vertical, 0);

        /// <summary>
        /// The view to display the overview of the selected <see cref="Connection"/>.
        /// </summary>
        private readonly Box boxDashboard = new Box(Orientation.Vertical, 0);

        /// <summary>
        /// The view to display the security dashboard of the current data source.
        /// </summary>
        private readonly Box boxSecurity = new Box(Orientation.Vertical, 0);

        /// <summary>
        /// The views to display for this <see cref="DashboardSecondaryView"/> ordered by how the document should be displayed.
        /// </summary>
        private readonly List<DashboardViewsOption> orderedDashboardViews = new()
        {
            DashboardViewsOption.ENTRIES,
            DashboardViewsOption.PASSWORD_LIST,
            DashboardViewsOption.OVERVIEW,
            DashboardViewsOption.ROOT_OVERVIEW,
            DashboardViewsOption.DOCUMENTATION,
            DashboardViewsOption.ATTACHMENTS,
            DashboardViewsOption.REFERENCED_BY,
            DashboardViewsOption.MACRO_SCRIPT_TOOLS,
            DashboardViewsOption.MANAGEMENT_TOOLS,
            DashboardViewsOption.ASSET,
            DashboardViewsOption.LOGS,
            DashboardViewsOption.RECORDINGS,
            DashboardViewsOption.PERMISSIONS,
            DashboardViewsOption.SECURITY_DASHBOARD,
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardSecondaryView"/> class.
        /// </summary>
        /// <param name="dashboardViews">The views option type for the current secondary view instance.</param>
        public DashboardSecondaryView(List<DashboardViewsOption> dashboardViews) : this(dashboardViews, BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardSecondaryView"/> class.
        /// </summary>
        /// <param name="builder">The builder used to instantiate the templated Gtk widget.</param>
        /// <param name="dashboardViews">The views option type for the current secondary view instance.</param>
        private DashboardSecondaryView(List<DashboardViewsOption> dashboardViews, Builder builder) : base(builder.GetRawOwnedObject("MainView"))
        {
            // The notebook field is null until Autoconnect runs, and the page loop below needs it.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            
            this.dashboardViews = dashboardViews;

            // The loop walks the fixed order, not the caller's list, so tab order stays the same
            // whatever order the caller passes; duplicates in the caller's list add no extra tabs.
            foreach (DashboardViewsOption view in this.orderedDashboardViews)
            {
                if (this.dashboardViews.Contains(view))
                {
                    switch (view)
                    {
                        // Both overview kinds share one box; it is the box that later holds the
                        // web view.
                        case DashboardViewsOption.OVERVIEW or DashboardViewsOption.ROOT_OVERVIEW:
                            this.notebookViews.AppendPage(this.boxDashboard, new Label(UIResources.gbOverview));
                            break;
                        case DashboardViewsOption.LOGS:
                            this.notebookViews.AppendPage(this.boxLogs, new Label(UIResources.gbLogs));
                            break;
                        case DashboardViewsOption.SECURITY_DASHBOARD:
                            this.notebookViews.AppendPage(this.boxSecurity, new Label(UIResources.lblSecurityDashboard));
                            break;
                        // Options without a page here add no tab, even when the caller requests
                        // them.
                        default:
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Checks if a connection has access to log.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        private bool HasLogAccess(Connection connection)
        {
            // A null connection or one in an external repository never has log access.
            if (connection?.IsExternalRepository ?? true)
            {
                return false;
            }

            bool hasLogAccess = ConnectionManager.DataSource.Log.IsSupported && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ViewLogs) && !this.IsShortcutType(connection);

            // On a hub the per-connection ReadLogs right overrides the data source checks, but
            // only when those checks passed.
            if (hasLogAccess && DataSourceManager.IsHub)
            {
                hasLogAccess = SecurityRoleManager.HasAccess(connection, SecurityRoleRight.ReadLogs);
            }

            // Private vault logs are shown only when the data source settings allow them.
            return hasLogAccess && (!connection.IsPrivate || connection.IsPrivate && ConnectionManager.DataSourceSettings.IncludePrivateVaultLogs);
        }

        /// <summary>
        /// Event sequence that occurs after the navigation policy has been decided for the web view.
        /// </summary>
        /// <param name="view">A WebKitWebView.</param>
        /// <param name="decision">A WebKitPolicyDecision.</param>
        /// <param name="type">Whether the requested action identified in decision should cause navigation or not.</param>
        /// <returns>True to stop other handlers from being invoked for the event. False to propagate the event further.</returns>
        private bool WebViewOnOnDecidePolicyHandler(IntPtr view, IntPtr decision, WebView.WebKitPolicyDecisionType type)
        {
            // Only navigation requests are handled here; other policy decisions get default
            // handling.
            if (type != WebView.WebKitPolicyDecisionType.NavigationAction)
            {
                return false;
            }

            string uri = this.webView.GetDecisionUri(decision);

            if (string.IsNullOrEmpty(uri))
            {
                return false;
            }

            // This throws UriFormatException on a string that is not an absolute URI.
            Uri newUri = new Uri(uri);

            // External links are not intercepted here, so the web view handles them normally.
            if (!NavigationInternalManager.IsInternal(newUri))
            {
                return false;
            }

            NavigationInternalManager.Navigate(newUri);

            ((IMainForm)UIManager.FrmMain)?.RefreshDashboard();

            // Returning true stops other handlers once the app has handled the internal link.
            return true;
        }

        /// <summary>
        /// Reloads the secondary view based on the <see cref="Connection"/> detailing about a selected <see cref="Connection"/>.
        /// </summary>
        /// <param name="connection">The connection to display the dashboard for.</param>
        public void LoadConnectionViews(Connection connection)
        {
            // Empties the content of boxDashboard to create a new WebView
            this.boxDashboard.ClearWidgets();
            // The old web view is disposed before a new one takes its place, so each load uses a
            // fresh view.
            this.webView?.Dispose();

            nint view = WebView.NewWebView();
            this.webView = new WebView(view, WebView.webview_get_view(view))
            {
                Visible = true,
                Expand = true,
            };

            // The policy handler is attached to each new web view, so internal links keep working
            // after every reload.
            this.webView.OnDecidePolicyHandler += this.WebViewOnOnDecidePolicyHandler;

            this.boxDashboard.Add(this.webView);

            if (this.dashboardViews.Contains(DashboardViewsOption.OVERVIEW))
            {
                this.LoadConnectionOverview(connection);
            }

            if (this.dashboardViews.Contains(DashboardViewsOption.ROOT_OVERVIEW))
            {
                this.LoadRootOverview();
            }

            if (this.dashboardViews.Contains(DashboardViewsOption.SECURITY_DASHBOARD))
            {
                this.LoadSecurityDashboard();
            }

            // Logs need a connection; with null the log box keeps its previous content.
            if (connection is not null && this.dashboardViews.Contains(DashboardViewsOption.LOGS))
            {
                this.LoadConnectionLogs(connection);
            }
        }

        /// <summary>
        /// Loads connection log by creating a <see cref="ConnectionLogListView"/>.
        /// </summary>
        /// <param name="connection">The selected connection.</param>
        private void LoadConnectionLogs(Connection connection)
        {
            this.boxLogs.ClearWidgets();
            this.boxLogs.PackStart(new ConnectionLogListView(connection), true, true, 0);
            // The log list is built even without log access, and the box is simply hidden in that
            // case.
            this.boxLogs.Visible = this.HasLogAccess(connection);
        }

        /// <summary>
        /// Loads the overview for the selected <see cref="Connection"/> using <see cref="WebView"/>.
        /// </summary>
        /// <param name="connection">The selected connection.</param>
        private void LoadConnectionOverview(Connection connection)
        {
            // With no selection a blank page replaces the overview, so stale HTML is not shown.
            if (connection is null)
            {
                this.webView.Open("about:blank");
                return;
            }

            HtmlExportMode mode = HtmlExportMode.Advanced;

            if (OptionManager.Options.UseClassicDashboardOverview)
            {
                mode = HtmlExportMode.Classic;
            }

            HtmlExportAppearance appearance = HtmlExportAppearance.Default;

            // Dark and Nebula themes get the dark export appearance.
            if (OptionManager.Options.LinuxTheme == LinuxUITheme.Dark || OptionManager.Options.LinuxTheme == LinuxUITheme.Nebula)
            {
                appearance = HtmlExportAppearance.Dark;
            }

            var htmlExportParameters = new HtmlExportParameters()
            {
                Mode = mode,
                ShowState = true,
                Appearance = appearance
            };

            try
            {
                // The overview is exported as a one-item list titled with the expanded connection
                // name.
                string html = HtmlExportManager.Export(new[] { connection }.ToList(), connection.NameExpanded, htmlExportParameters);

                connection = connection.Clone(false, true);
                // Password variables are turned off on the copy before ReplaceVariables runs below.
                connection.AllowPasswordVariable = false;

                // No variable replacement when the connection is a Note detail type.
                if (!(connection.ConnectionType == ConnectionType.DataEntry &&
                      !connection.DataEntry.ConnectionTypes.All(info => info.DataEntryConnectionType != DataEntryConnectionType.Note) &&
                      connection.DataEntry.SecureNoteType == SecureNoteType.Note))
                {
                    // Variables are replaced except for a data entry that has a Note type and
                    // whose secure note type is Note.
                    html = VariableManager.ReplaceVariables(html, connection, 0, true);
                }

                this.webView.LoadHtml(html);
            }
            catch (Exception ex)
            {
                // Any export or replacement error is logged and leaves a blank page, so the
                // dashboard still shows.
                LogManager.LogSilentError(ex, true);
                this.webView.Open("about:blank");
            }
        }

        /// <summary>
        /// Loads the security dashboard of the current data source in a <see cref="WebView"/> of
        /// its own: its score, a pie of each part and the advice for each weak setting.
        /// </summary>
        private void LoadSecurityDashboard()
        {
            this.boxSecurity.ClearWidgets();
            nint view = WebView.NewWebView();
            var securityView = new WebView(view, WebView.webview_get_view(view)) { Visible = true, Expand = true };
            this.boxSecurity.Add(securityView);
            securityView.LoadHtml(SecurityDashboardService.ExportToHtml(SecurityDashboardService.GetSecurityDashboardInfo()));
        }

        /// <summary>
        /// Loads the root dashboard overview using <see cref="WebView"/>.
        /// </summary>
        private void LoadRootOverview()
        {
            // A quick first pass is shown at once; the fuller pass below may replace it later.
            string html = RootDashboardOverviewManager.GenerateHtml(false, false);
            this.webView.LoadHtml(html);

            // The fuller overview is built off the UI thread so the dashboard does not stall.
            ThreadManager.Execute(this.LoadRootDashboardOverviewAsync);
        }

        /// <summary>
        /// Loads root dashboard overview on a separate thread by using <see cref="WebView"/>.
        /// </summary>
        private void LoadRootDashboardOverviewAsync()
        {
            // The full reload happens only for data sources with PAM approval while logged in;
            // otherwise the quick pass stays.
            if (DataSourceManager.DataSource.SupportPAMApproval && DataSourceManager.DataSource.IsLogged)
            {
                using (DebugStopwatchManager.Create("RootDashboardOverviewManager.LoadRootDashboardOverViewAsync - Full Load", true, ProfilerLevel.Debug))
                {
                    string html = RootDashboardOverviewManager.GenerateHtml(true, false);

                    // Loading HTML is marshalled back to the UI thread because GTK widgets must
                    // not be touched from a worker thread.
                    ThreadManager.Invoke(() => { this.webView.LoadHtml(html); }, false, false);
                }
            }
        }

        /// <summary>
        /// Checks if the given <see cref="Connection"/> is a shortcut type.
        /// </summary>
        /// <param name="connectionToCheck"></param>
        /// <returns></returns>
        private bool IsShortcutType(Connection connectionToCheck)
        {
            // A null connection is not a shortcut.
            return connectionToCheck is not null && connectionToCheck.ConnectionType == ConnectionType.Shortcut;
        }
    }
}
