/*
 * Shows the connections found by an import in a checkable list and reports back which ones the
 * user ticked and whether the change-ID box is set. LoadItems sorts the incoming items and fills
 * the list store, one row per connection whose type the application accepts. The handlers change
 * that store in place: they edit a row, toggle one row, or set the tick on every row.
 * SelectedImportItems then reads the ticks back out of the same store. The caller reads
 * SelectedImportItems and ChangeID after the dialog closes.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;

namespace Client.Windows
{
    public class ImportItemsWindow : BaseModalDialog
    {
        /// <summary>
        /// These indices must match the order of values passed to AppendValues and SetValues below.
        /// Column 7 holds the ImportItem itself, which is how a row maps back to the object
        /// returned to the caller.
        /// </summary>
        private const int MODEL_COLUMN_NAME = 0;
        private const int MODEL_COLUMN_ENTRYTYPE = 1;
        private const int MODEL_COLUMN_HOST = 2;
        private const int MODEL_COLUMN_FOLDER = 3;
        private const int MODEL_COLUMN_EXISTINGSESSIONS = 4;
        private const int MODEL_COLUMN_SOURCE = 5;
        private const int MODEL_COLUMN_SELECTED = 6;
        private const int MODEL_COLUMN_IMPORTITEM = 7;

        private const int TREE_COLUMN_SELECTED = 0;
        private const int TREE_COLUMN_NAME = 1;
        private const int TREE_COLUMN_ENTRYTYPE = 2;
        private const int TREE_COLUMN_HOST = 3;
        private const int TREE_COLUMN_FOLDER = 4;
        private const int TREE_COLUMN_EXISTINGSESSIONS = 5;
        private const int TREE_COLUMN_SOURCE = 6;
        #region Builder Controls

        [Builder.Object] private readonly TreeView treeImports;
        [Builder.Object] private readonly ListStore storeImports;
        [Builder.Object] private readonly Button butSelectAll;
        [Builder.Object] private readonly CheckButton chkChangeID;
#pragma warning restore 169, 649

        #endregion
        
        public ImportItemsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private ImportItemsWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);
        }

        public ImportItem[] SelectedImportItems
        {
            get
            {
                List<ImportItem> result = new List<ImportItem>();
                // Walks every row in store order, and returning false keeps the walk going. The
                // result follows the sorted display order, and an empty store gives an empty
                // array.
                storeImports.Foreach((ITreeModel model, TreePath path, TreeIter iter) =>
                {
                    if ((bool)model.GetValue(iter, MODEL_COLUMN_SELECTED))
                    {
                        result.Add((ImportItem)model.GetValue(iter, MODEL_COLUMN_IMPORTITEM));
                    }

                    return false;
                });

                return result.ToArray();
            }
        }

        public bool ChangeID
        {
            get { return chkChangeID.Active; }
        }

        public void LoadItems(ImportItem[] items)
        {
            // Sorts the caller's array in place, by Group and then by Name, using ordinal
            // comparison. For example, (B,x), (A,z), (A,y) becomes (A,y), (A,z), (B,x). Ordinal
            // order puts "Z" before "a", and a null group sorts before any string.
            Array.Sort(items, (item1, item2) =>
                item1.Group == item2.Group
                    ? string.CompareOrdinal(item1.Name, item2.Name)
                    : string.CompareOrdinal(item1.Group, item2.Group));

            foreach (ImportItem item in items)
            {
                // Items that are not a Connection, or whose type is not valid here, get no row and
                // no ExistList, so they can never be selected. Every row that is added starts
                // ticked.
                if (item.Tag is Connection connection && ApplicationManager.Descriptor.IsValidConnectionType(connection.ConnectionType))
                {
                    item.ExistList = ImportExportService.ExistList(connection.Host, connection.Host);

                    storeImports.AppendValues(
                        item.Name,
                        connection.ConnectionTypeName,
                        item.Host,
                        connection.Group,
                        item.ExistList,
                        connection.ImportSource,
                        true,
                        item
                    );
                }
            }
        }

        private void OnEdit(object sender, EventArgs args)
        {
            ITreeModel model;
            TreeIter iter;
            if (!this.treeImports.Selection.GetSelected(out model, out iter))
            {
                return;
            }

            // The row's item is null-checked, and its tag is type-checked, before the connection
            // editor is opened.
            ImportItem item = model.GetValue(iter, MODEL_COLUMN_IMPORTITEM) as ImportItem;

            if (item == null)
            {
                return;
            }

            if (!(item.Tag is Connection connection))
            {
                return;
            }

            var connectionParameters = new ConnectionEditorParameters {Connection = connection};
            if (!(UIService.ShowConnectionEditor(connectionParameters) is ConnectionEditorResult result))
            {
                return;
            }

            if (!result.Edited)
            {
                return;
            }

            // The item and its row are rebuilt from the same connection object that was handed to
            // the editor. The item's Host becomes the data entry URL for HTML5 connections and the
            // connection host for all other types.
            item.Group = connection.Group;
            item.Name = connection.Name;
            item.Host = connection.ConnectionType == ConnectionType.HTML5
                ? connection.DataEntry.Url
                : connection.Host;
            item.ExistList = ImportExportService.ExistList(connection.Host, connection.Host);
            item.Tag = connection;

            // The current tick is read back and written again, so editing a row does not change
            // whether it is selected.
            this.storeImports.SetValues(iter,
                item.Name,
                connection.ConnectionTypeName,
                item.Host,
                connection.Group,
                item.ExistList,
                connection.ImportSource,
                (bool) model.GetValue(iter, MODEL_COLUMN_SELECTED),
                item
            );
        }

        private void OnSelectAll(object sender, EventArgs args)
        {
            this.storeImports.Foreach((ITreeModel model, TreePath path, TreeIter iter) =>
            {
                // The same handler serves more than one button. Only a click on butSelectAll ticks
                // every row, and any other sender clears every tick.
                model.SetValue(iter, ImportItemsWindow.MODEL_COLUMN_SELECTED, sender == this.butSelectAll);
                return false;
            });
        }

        private void OnSelectNew(object sender, EventArgs args)
        {
           this.storeImports.Foreach((ITreeModel model, TreePath path, TreeIter iter) =>
            {
                // A row is ticked only when its existing-sessions text is null, empty or
                // whitespace, meaning no match was found. Every other row is unticked.
                model.SetValue(iter, ImportItemsWindow.MODEL_COLUMN_SELECTED, string.IsNullOrWhiteSpace((string) model.GetValue(iter, ImportItemsWindow.MODEL_COLUMN_EXISTINGSESSIONS)));
                return false;
            });
        }

        private void OnSelectItem(object sender, ToggledArgs args)
        {
            // args.Path is the string path of the toggled cell, and an unknown path is ignored.
            if (!this.storeImports.GetIterFromString(out TreeIter iter, args.Path))
            {
                return;
            }

            this.storeImports.SetValue(iter, ImportItemsWindow.MODEL_COLUMN_SELECTED, !(bool) storeImports.GetValue(iter, ImportItemsWindow.MODEL_COLUMN_SELECTED));
        }
    }
}
