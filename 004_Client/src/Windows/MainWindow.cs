namespace Client.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Client.Helpers;
    using Client.Views.Controls;
    using Client.Views.Dashboard;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Forms;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The program's main window: the menus, the entry tree of the current data source and the
    /// dashboard of the selected node. Closing it ends the program.
    /// </summary>
    public class MainWindow : Window, IMainForm, IConnectionSource
    {
        private const int ColumnName = 0;
        private const int ColumnConnection = 1;

        [UI]
        private readonly TreeStore storeEntries = null;
        [UI]
        private readonly TreeView tvEntries = null;
        [UI]
        private readonly MenuBar menuBar = null;
        [UI]
        private readonly Box boxDashboard = null;

        private BaseDashboardView dashboard;

        /// <summary>
        /// The data source menu: one item a data source, the current one marked, then the
        /// data source commands.
        /// </summary>
        private Menu dataSourceMenu;

        /// <summary>
        /// File > My account settings, shown only when one of its items is.
        /// </summary>
        private MenuItem myAccountSettingsItem;

        /// <summary>
        /// The menu items, each over the state of its action; checked again at each selection.
        /// </summary>
        private readonly List<ActionButton> menuButtons = new List<ActionButton>();

        public MainWindow() : this(BuilderHelper.CreateBuilder()) { }

        private MainWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWindow"))
        {
            builder.Autoconnect(this);
            // The dashboards read the selection through the main form, so it is known before the
            // first one is shown.
            UIManager.FrmMain = this;
            this.CreateMenus();
            this.Translate();
            this.SkipTaskbarHint = OptionManager.Options.TaskbarVisibility == Daldevel.RemoteDesktopManager.UIElementVisibility.Never;
            this.RefreshView(false);
            this.SelectConnection(AutoOpenManager.ConnectionIDs.FirstOrDefault());
            this.SetControlState();
            this.RefreshDashboard();
        }

        /// <summary>
        /// The entry selected in the tree (a virtual folder entry for a folder that has no entry of
        /// its own); null when nothing is selected.
        /// </summary>
        public Connection CurrentConnection
            => this.tvEntries.Selection.GetSelected(out var iter) ? this.storeEntries.GetValue(iter, ColumnConnection) as Connection : null;

        public IConnectionSource TreeSource => this;

        /// <summary>
        /// Shows the dashboard of the selected node again: the root's, a folder's, an entry's, or
        /// that of an entry of a type this program does not know.
        /// </summary>
        public void RefreshDashboard()
        {
            var connection = this.CurrentConnection;
            var root = connection == null || connection.ConnectionType == ConnectionType.Root;
            var viewType = root
                ? typeof(DashboardRootView)
                : connection.ConnectionType == ConnectionType.Group
                    ? typeof(DashboardGroupView)
                    : ConnectionTypeManager.Find(connection) == null
                        ? typeof(DashboardUnsupportedConnectionView)
                        : typeof(DashboardDataEntryView);

            if (this.dashboard?.GetType() != viewType)
            {
                this.boxDashboard.ClearWidgets();
                this.dashboard = (BaseDashboardView)Activator.CreateInstance(viewType);
                this.boxDashboard.PackStart(this.dashboard, true, true, 0);
            }

            this.dashboard.SetConnectionInfo(connection);
            this.dashboard.SecondaryView?.LoadConnectionViews(root ? null : connection);
            this.dashboard.SetControlState();
        }

        /// <summary>
        /// Shows or hides, enables or disables each menu item for the selected node.
        /// </summary>
        public void SetControlState()
        {
            var states = new ConnectionControlStates(this);
            foreach (var button in this.menuButtons)
            {
                button.SetControlState(this, states);
            }

            this.myAccountSettingsItem.Visible = ((Menu)this.myAccountSettingsItem.Submenu).Children.Any(item => item.Visible);
        }

        /// <summary>
        /// Fills the tree with the entries of the current data source, under a node named after
        /// it: each folder holds its sub-folders, then its entries. The data source menu lists the
        /// data sources again.
        /// </summary>
        public void RefreshView(bool reload)
        {
            var dataSource = DataSourceService.DataSource;
            if (reload)
            {
                // The settings first: a server data source reads its entries with them.
                ConnectionManager.RefreshDataSourceSettings();
                dataSource?.Engine.Load();
            }

            // Unselected first, so that no state is asked of the data source for an entry it may
            // not have.
            this.tvEntries.Selection.UnselectAll();
            this.storeEntries.Clear();
            this.RefreshDataSourceMenu();
            if (dataSource == null)
            {
                return;
            }

            var connections = dataSource.Engine.Connections;
            var root = connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.Root);
            var nodes = new Dictionary<string, TreeIter>(System.StringComparer.CurrentCultureIgnoreCase);
            nodes[string.Empty] = this.storeEntries.AppendValues(dataSource.Name, root);
            var folders = connections.Where(c => c.ConnectionType == ConnectionType.Group).ToList();
            var entries = connections.Where(c => c.ConnectionType != ConnectionType.Group && c.ConnectionType != ConnectionType.Root && !c.IsTemplate).ToList();
            foreach (var group in folders.Select(f => f.GroupMain).Concat(entries.SelectMany(e => e.Groups)))
            {
                this.GetFolderNode(nodes, group, folders);
            }

            foreach (var connection in entries)
            {
                foreach (var group in connection.Groups)
                {
                    this.storeEntries.AppendValues(this.GetFolderNode(nodes, group, folders), connection.Name, connection);
                }
            }

            this.tvEntries.ExpandRow(this.storeEntries.GetPath(nodes[string.Empty]), false);
        }

        /// <summary>
        /// The node of a folder path, made with its parents when missing. A folder that has an
        /// entry of its own shows that entry, one only implied by its entries' paths a virtual one.
        /// </summary>
        private TreeIter GetFolderNode(Dictionary<string, TreeIter> nodes, string path, List<Connection> folders)
        {
            path = (path ?? string.Empty).Trim('\\');
            if (nodes.TryGetValue(path, out var node))
            {
                return node;
            }

            var separator = path.LastIndexOf('\\');
            var parent = this.GetFolderNode(nodes, separator < 0 ? string.Empty : path.Substring(0, separator), folders);
            var folder = folders.FirstOrDefault(f => string.Equals(f.GroupMain.Trim('\\'), path, System.StringComparison.CurrentCultureIgnoreCase))
                ?? GroupConnectionManager.SplitInGroupConnections(null, path, false, false).Last();
            return nodes[path] = this.storeEntries.AppendValues(parent, path.Substring(separator + 1), folder);
        }

        /// <summary>
        /// Selects the row of the entry, showing it; an entry not in the tree selects nothing.
        /// </summary>
        public void SelectConnection(Guid id)
        {
            this.storeEntries.Foreach((model, path, iter) =>
            {
                if ((model.GetValue(iter, ColumnConnection) as Connection)?.ID != id || id == Guid.Empty)
                {
                    return false;
                }

                this.tvEntries.ExpandToPath(path);
                this.tvEntries.Selection.SelectIter(iter);
                return true;
            });
        }

        /// <summary>
        /// Lists the data sources of the sensitive options at the top of the data source menu,
        /// the current one marked; choosing one opens it.
        /// </summary>
        private void RefreshDataSourceMenu()
        {
            foreach (var item in this.dataSourceMenu.Children.TakeWhile(item => item is not SeparatorMenuItem))
            {
                this.dataSourceMenu.Remove(item);
            }

            var position = 0;
            foreach (var dataSource in DataSourceService.DataSources)
            {
                var item = new CheckMenuItem(dataSource.Name) { DrawAsRadio = true, Active = dataSource == DataSourceService.DataSource };
                item.Activated += (sender, args) => ActionManager.OpenDataSource(dataSource);
                this.dataSourceMenu.Insert(item, position++);
                item.Show();
            }
        }

        /// <summary>
        /// Closing the window ends the program, or only minimises it when the options say so.
        /// </summary>
        private void OnDeleteEvent(object sender, DeleteEventArgs args)
        {
            if (OptionManager.Options.MinimizeOnClose)
            {
                this.Iconify();
                args.RetVal = true;
                return;
            }

            Application.Quit();
        }

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            this.SetControlState();
            this.RefreshDashboard();
            if (OptionManager.Options.AutoFocusDashboard)
            {
                // A new dashboard can take the focus only once it is drawn.
                GLib.Idle.Add(() =>
                {
                    this.dashboard.ChildFocus(DirectionType.TabForward);
                    return false;
                });
            }
        }

        private void CreateMenus()
        {
            var myAccountSettings = new Menu();
            foreach (var state in new[]
            {
                (ActionStateManager.DashlaneMyAccountSettingsState, "Dashlane"),
                (ActionStateManager.DPSMyAccountSettingsState, "DPS"),
                (ActionStateManager.GoogleDriveMyAccountSettingsState, "Google Drive"),
                (ActionStateManager.KasperskyMyAccountSettingsState, "Kaspersky"),
                (ActionStateManager.KeeperMyAccountSettingsState, "Keeper"),
                (ActionStateManager.OnePasswordMyAccountSettingsState, "1Password"),
                (ActionStateManager.PasswordStateMyAccountSettingsState, "PasswordState"),
                (ActionStateManager.PleasantPasswordMyAccountSettingsState, "Pleasant Password Server"),
                (ActionStateManager.PMProMyAccountSettingsState, "Password Manager Pro"),
                (ActionStateManager.SecretServerMyAccountSettingsState, "Secret Server"),
                (ActionStateManager.TeamPassMyAccountSettingsState, "TeamPass"),
                (ActionStateManager.DaldevelPasswordHubState, "Password Hub"),
            })
            {
                myAccountSettings.Append(this.CreateMenuItem(state.Item2, state.Item1));
            }

            this.myAccountSettingsItem = new MenuItem("mnuMyAccountSettings") { Submenu = myAccountSettings };

            this.AppendMenu("mnuFile", new Widget[]
            {
                this.CreateMenuItem("lblViewLog", ActionStateManager.ViewLogState),
                this.CreateMenuItem("lblChangeMasterKey", ActionStateManager.ChangeMasterKeyState),
                this.CreateMenuItem("lblChangePassword", ActionStateManager.ChangePasswordState),
                this.CreateMenuItem("lblVaults", ActionStateManager.ChangeRepositoryState),
                this.myAccountSettingsItem,
                this.CreateMenuItem("gbPreferences", ActionStateManager.PreferencesState),
                this.CreateMenuItem("lblImport", ActionStateManager.ImportState),
                this.CreateMenuItem("lblExport", ActionStateManager.ExportState),
                new SeparatorMenuItem(),
                this.CreateMenuItem("lblExit", ActionStateManager.ExitState),
            });
            this.AppendMenu("mnuEntry", new Widget[]
            {
                this.CreateMenuItem("lblOpen", ActionStateManager.OpenState),
                this.CreateMenuItem("lblView", ActionStateManager.ViewState),
                this.CreateMenuItem("lblViewPassword", ActionStateManager.ViewPasswordState),
                this.CreateMenuItem("lblProperties", ActionStateManager.PropertiesState),
                this.CreateMenuItem("butDelete", ActionStateManager.DeleteState),
                this.CreateMenuItem("lblSaveAsTemplate", ActionStateManager.SaveAsTemplateState),
                this.CreateMenuItem("lblUpdateDocument", ActionStateManager.UpdateDocumentState),
                this.CreateMenuItem("lblSaveDocumentAs", ActionStateManager.SaveDocumentAsState),
                new SeparatorMenuItem(),
                this.CreateMenuItem("lblCopyUserName", ActionStateManager.CopyUsernameState),
                this.CreateMenuItem("lblCopyPassword", ActionStateManager.CopyPasswordState),
                this.CreateMenuItem("lblCopyDomain", ActionStateManager.CopyDomainState),
                this.CreateMenuItem("lblNavigateUrl", ActionStateManager.NavigateUrlState),
                this.CreateMenuItem("lblRunSessionTool", ActionStateManager.RunSessionToolState),
            });
            this.AppendMenu("mnuAdd", new Widget[]
            {
                this.CreateMenuItem("lblAddEntry", ActionStateManager.AddEntryState),
                this.CreateMenuItem("lblAddFromTemplate", ActionStateManager.AddFromTemplateState),
                this.CreateMenuItem("lblAddFolder", ActionStateManager.AddFolderState),
                this.CreateMenuItem("lblAddSession", ActionStateManager.AddSessionState),
                this.CreateMenuItem("lblAddDataEntry", ActionStateManager.AddDataEntryState),
                this.CreateMenuItem("lblAddCredentials", ActionStateManager.AddCredentialsState),
            });
            this.dataSourceMenu = this.AppendMenu("gbDataSource", new Widget[]
            {
                new SeparatorMenuItem(),
                this.CreateMenuItem("butAdd", ActionStateManager.AddDataSourceState),
                this.CreateMenuItem("butEdit", ActionStateManager.EditDataSourceState),
                this.CreateMenuItem("gbDataSourceSettings", ActionStateManager.DataSourceSettingsState),
                this.CreateMenuItem("gbSecurityGroups", ActionStateManager.SecurityGroupsState),
            });
            TranslateMenu(this.menuBar);
            this.menuBar.ShowAll();
        }

        /// <summary>
        /// Translates the items of the menu and of its sub-menus, which are not its children.
        /// </summary>
        private static void TranslateMenu(MenuShell menu)
        {
            foreach (var item in menu.Children.OfType<MenuItem>())
            {
                item.Translate();
                if (item.Submenu is MenuShell submenu)
                {
                    TranslateMenu(submenu);
                }
            }
        }

        private Menu AppendMenu(string label, Widget[] items)
        {
            var menu = new Menu();
            foreach (var item in items)
            {
                menu.Append(item);
            }

            this.menuBar.Append(new MenuItem(label) { Submenu = menu, UseUnderline = true });
            return menu;
        }

        private MenuItem CreateMenuItem(string label, ActionState state)
        {
            var item = new MenuItem(label);
            this.menuButtons.Add(new ActionButton(item) { ActionState = state });
            return item;
        }
    }
}
