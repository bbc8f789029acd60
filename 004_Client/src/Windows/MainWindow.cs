namespace Client.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Forms;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// The program's main window: the entry tree of the current data source. Closing it ends the
    /// program.
    /// </summary>
    public class MainWindow : Window, IMainForm, IConnectionSource
    {
        private const int ColumnName = 0;
        private const int ColumnConnection = 1;

        [UI]
        private readonly TreeStore storeEntries = null;
        [UI]
        private readonly TreeView tvEntries = null;

        public MainWindow() : this(BuilderHelper.CreateBuilder()) { }

        private MainWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWindow"))
        {
            builder.Autoconnect(this);
            this.RefreshView(false);
            this.SelectConnection(AutoOpenManager.ConnectionIDs.FirstOrDefault());
        }

        /// <summary>
        /// The entry selected in the tree; null for a folder that has no entry of its own.
        /// </summary>
        public Connection CurrentConnection
            => this.tvEntries.Selection.GetSelected(out var iter) ? this.storeEntries.GetValue(iter, ColumnConnection) as Connection : null;

        public IConnectionSource TreeSource => this;

        public void RefreshDashboard()
        {
        }

        /// <summary>
        /// Fills the tree with the entries of the current data source, under a node named after
        /// it: each folder holds its sub-folders, then its entries.
        /// </summary>
        public void RefreshView(bool reload)
        {
            var dataSource = DataSourceService.DataSource;
            if (reload)
            {
                dataSource?.Engine.Load();
            }

            this.storeEntries.Clear();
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
        /// entry of its own shows that entry.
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
            var folder = folders.FirstOrDefault(f => string.Equals(f.GroupMain.Trim('\\'), path, System.StringComparison.CurrentCultureIgnoreCase));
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

        private void OnDeleteEvent(object sender, DeleteEventArgs args)
        {
            Application.Quit();
        }
    }
}
