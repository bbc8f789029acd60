/*
 * Saves a folder entry and a web entry into the data source under a backslash group path, then
 * refreshes the main window. It walks the entry tree's model, records each row as "path=name" and
 * selects the entry. It then checks the folder nesting and that the selection sets
 * CurrentConnection, and finally deletes both entries and refreshes so the shared window no longer
 * shows them.
 */
namespace Client.Tests
{
    using System.Collections.Generic;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using Xunit;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    [Collection("Gtk")]
    public class MainWindowTests
    {
        private readonly GtkProgram program;

        public MainWindowTests(GtkProgram program) => this.program = program;

        [Fact]
        public void EntriesSavedInTheDataSourceShowInTheTreeUnderTheirFolders()
        {
            var dataSource = DataSourceService.DataSource;
            // The group path "Servers\Linux" places this folder under a Servers node.
            var folder = new Connection { Name = "Linux", Group = @"Servers\Linux", ConnectionType = ConnectionType.Group };
            var entry = new Connection { Name = "web01", Group = @"Servers\Linux", ConnectionType = ConnectionType.WebBrowser };
            dataSource.SaveConnection(folder);
            dataSource.SaveConnection(entry);

            var rows = this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(true);
                var tree = Ui.Field<TreeView>(UIManager.FrmMain, "tvEntries");
                var paths = new List<string>();
                tree.Model.Foreach((model, path, iter) =>
                {
                    paths.Add($"{path}={model.GetValue(iter, 0)}");
                    // Column 1 holds the Connection. Matching by ID, the walk expands to the
                    // entry's row and selects it.
                    if ((model.GetValue(iter, 1) as Connection)?.ID == entry.ID)
                    {
                        tree.ExpandToPath(path);
                        tree.Selection.SelectIter(iter);
                    }

                    return false;
                });
                return paths;
            });

            // Servers is the first child of top-level row 0, and each level below adds one ":0".
            Assert.Contains("0:0=Servers", rows);
            Assert.Contains("0:0:0=Linux", rows);
            Assert.Contains("0:0:0:0=web01", rows);
            Assert.Equal(entry.ID, this.program.Run(() => UIManager.FrmMain.TreeSource.CurrentConnection.ID));

            // Removes the entries and refreshes, so later tests in the collection see the tree
            // without them.
            dataSource.DeleteConnection(entry);
            dataSource.DeleteConnection(folder);
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }
    }
}
