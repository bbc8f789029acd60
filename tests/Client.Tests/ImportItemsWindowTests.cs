/*
 * Drives ImportItemsWindow against a small data source that returns one fixed entry. The source is
 * swapped into DataSourceService.DataSource and restored in finally. Four items are loaded, but
 * only two rows are shown. The test then checks the selection buttons and a direct toggle of row
 * 0. It also edits row 1 so that b's host matches the existing entry's host, which marks that row
 * as existing. Finally the Change ID check box is read through ChangeID.
 */
namespace Client.Tests
{
    using System.Linq;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Xunit;
    using Dialog = global::Gtk.Dialog;
    using ListStore = global::Gtk.ListStore;
    using ResponseType = global::Gtk.ResponseType;
    using TreeIter = global::Gtk.TreeIter;
    using TreePath = global::Gtk.TreePath;
    using TreeView = global::Gtk.TreeView;

    [Collection("Gtk")]
    public class ImportItemsWindowTests
    {
        private readonly GtkProgram program;

        public ImportItemsWindowTests(GtkProgram program) => this.program = program;

        [Fact]
        public void ImportItemsWindowSelectsAllNoneAndNewEditsAndChangesIDs()
        {
            var previous = DataSourceService.DataSource;
            DataSourceService.DataSource = new ListDataSource(new Connection { Name = "Old web", Group = "Sites", Host = "A.example" });
            // Loads the fixed array into the engine, so the window can compare imports with
            // existing entries.
            DataSourceService.DataSource.Engine.Load();
            try
            {
                this.program.Run(() =>
                {
                    var a = Item("A", "a.example");
                    var b = Item("B", "b.example");
                    var window = new ImportItemsWindow();
                    // b is passed before a, yet the rows come out a then b. That is why row 0 is a
                    // and row 1 is b below.
                    window.LoadItems(new[] { b, a, Item("Root", "r.example", ConnectionType.Root), new ImportItem { Name = "Not an entry", Tag = "text" } });

                    var store = Ui.Field<ListStore>(window, "storeImports");
                    // Only two rows: the Root-type item and the item whose Tag is plain text are
                    // not listed.
                    Assert.Equal(2, store.IterNChildren());
                    // a, host a.example, is reported as existing under Sites\Old web, the entry
                    // whose host is A.example. b matches nothing and gets an empty string.
                    Assert.Equal(new[] { "Sites\\Old web", string.Empty }, new[] { a, b }.Select(item => item.ExistList));

                    Ui.Button(window, "Select none").Click();
                    Assert.Empty(window.SelectedImportItems);
                    // Select new keeps only items with no existing match, here b.
                    Ui.Button(window, "Select new").Click();
                    Assert.Equal(new[] { b }, window.SelectedImportItems);
                    Ui.Button(window, "Select all").Click();
                    Assert.Equal(new[] { a, b }, window.SelectedImportItems);

                    var tree = Ui.Field<TreeView>(window, "treeImports");
                    var toggle = (global::Gtk.CellRendererToggle)tree.Columns[0].Cells[0];
                    // OnSelectItem is private, so it is called by reflection with a toggle event
                    // for path "0", as the cell would raise it. This unticks a and leaves b
                    // selected.
                    window.GetType().GetMethod("OnSelectItem", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(window, new object[] { toggle, new global::Gtk.ToggledArgs { Args = new object[] { "0" } } });
                    Assert.Equal(new[] { b }, window.SelectedImportItems);

                    // Answers the editor that Edit opens by changing the entry holding b's host to
                    // a.example.
                    Ui.WhenShown<Dialog>(editor =>
                    {
                        Ui.Entries(editor).Single(entry => entry.Text == "b.example").Text = "a.example";
                        Ui.Button(editor, "OK").Click();
                    });
                    // Edit acts on the selected row, here row 1, which is b.
                    tree.Selection.SelectPath(new TreePath("1"));
                    Ui.Button(window, "Edit").Click();
                    store.GetIterFromString(out TreeIter iter, "1");
                    // After the edit, column 2 holds the new host, column 4 the matched existing
                    // entry, and column 6 is true.
                    Assert.Equal("a.example", store.GetValue(iter, 2));
                    Assert.Equal("Sites\\Old web", store.GetValue(iter, 4));
                    Assert.True((bool)store.GetValue(iter, 6));

                    Assert.False(window.ChangeID);
                    Ui.Field<global::Gtk.CheckButton>(window, "chkChangeID").Active = true;
                    Assert.True(window.ChangeID);
                    window.Destroy();
                });
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leave the fixed list as the
                // program's data source.
                DataSourceService.DataSource = previous;
            }
        }

        private static ImportItem Item(string name, string host, ConnectionType type = ConnectionType.Computer)
            => new ImportItem { Name = name, Host = host, Group = string.Empty, Tag = new Connection { Name = name, Host = host, ConnectionType = type } };

        /// <summary>
        /// Reports SQLite as its type and returns the array it was built with from GetConnections.
        /// </summary>
        private sealed class ListDataSource : BaseConnectionDataSource
        {
            private readonly Connection[] connections;

            public ListDataSource(params Connection[] connections) => this.connections = connections;

            public override DataSourceType DataSourceType => DataSourceType.SQLite;

            public override Connection[] GetConnections() => this.connections;
        }
    }
}
