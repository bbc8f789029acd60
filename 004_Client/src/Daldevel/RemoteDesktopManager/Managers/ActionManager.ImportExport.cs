/*
 * Moves entries between the current data source and files, using GTK dialogs and the shared
 * ChooseFile helper, which gives null when the user cancels. Export builds two sets of entries
 * (every non-root entry, and the selection), shows an options dialog, and asks for a file name
 * only after OK. It then hands the chosen set and the options to ImportExportManager. Import reads
 * a file into entries and tags each with the file's name. The user picks which to keep in
 * ImportItemsWindow; the kept entries can get fresh IDs, and each is saved to the data source.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using global::Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.Utils;
    using Gtk;

    /// <summary>
    /// The commands that export entries to an .rdm file and import them from .rdm and .rdp files.
    /// </summary>
    static partial class ActionManager
    {
        /// <summary>
        /// Exports the selected entries (a folder with what it holds, the root all), or all of
        /// them, to an .rdm file, with the options the user picks: credentials, attachments, the
        /// entries they use, and a master key that protects the file.
        /// </summary>
        internal static void ExportEntries(IConnectionSource source)
        {
            var all = ConnectionManager.DataSource.Engine.Connections.Where(c => c.ConnectionType != ConnectionType.Root).ToArray();
            var selected = source?.CurrentConnection;
            // Both paths get a trailing backslash before the prefix test, so a folder "Web" takes
            // "Web" and "Web\Prod" but not "Website"; case is ignored.
            var selection = selected == null || selected.ConnectionType == ConnectionType.Root ? all
                : selected.ConnectionType == ConnectionType.Group ? all.Where(c => (c.GroupMain + "\\").StartsWith(selected.GroupMain + "\\", StringComparison.CurrentCultureIgnoreCase)).ToArray()
                : new[] { selected };

            var dialog = new Dialog(UIResources.lblExport, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
            dialog.DefaultResponse = ResponseType.Ok;
            var rbSelected = new RadioButton(null, $"{UIResources.lblExportSelected} ({selection.Length})");
            // rbAll joins rbSelected's group, so only one of the two is active at a time, and its
            // Active flag alone picks the set exported.
            var rbAll = new RadioButton(rbSelected, $"{UIResources.lblExportAll} ({all.Length})");
            var chkCredentials = new CheckButton(UIResources.lblIncludeCredentials);
            var chkAttachments = new CheckButton(UIResources.lblIncludeAttachments);
            var chkRelated = new CheckButton(UIResources.lblIncludeRelated);
            var txtMasterKey = new Entry { Visibility = false, ActivatesDefault = true };
            var box = new Box(Orientation.Vertical, 6) { BorderWidth = 12 };
            foreach (var widget in new Widget[] { rbSelected, rbAll, chkCredentials, chkAttachments, chkRelated, new Label(UIResources.lblMasterKey) { Xalign = 0 }, txtMasterKey })
            {
                box.PackStart(widget, false, false, 0);
            }

            dialog.ContentArea.PackStart(box, true, true, 0);
            dialog.ShowAll();
            var accepted = (ResponseType)dialog.Run() == ResponseType.Ok;
            // The dialog is only hidden here, because its widgets are still read after the file
            // chooser closes; it is disposed at the end, also when the user cancels.
            dialog.Hide();
            var fileName = accepted ? ChooseFile(UIResources.lblExport, FileChooserAction.Save, ConnectionManager.DataSource.Name + ".rdm") : null;
            if (fileName != null)
            {
                // An empty master key field passes null instead of a key.
                ImportExportManager.ExportToRDMFile(fileName, rbAll.Active ? all : selection, chkCredentials.Active, chkAttachments.Active, true, chkRelated.Active, txtMasterKey.Text.Length > 0 ? txtMasterKey.Text.ToSecureString() : null);
            }

            dialog.Dispose();
        }

        /// <summary>
        /// Reads the entries of an .rdm file (asking for its master key when it has one; a wrong
        /// key is refused) or the entry of an .rdp file, lists them in
        /// <see cref="ImportItemsWindow"/>, and adds those the user keeps to the data source, with
        /// new IDs when asked (the entries they use among them follow).
        /// </summary>
        internal static void ImportEntries()
        {
            var fileName = ChooseFile(UIResources.lblImport, FileChooserAction.Open, null);
            if (fileName == null)
            {
                return;
            }

            Connection[] connections;
            try
            {
                if (string.Equals(Path.GetExtension(fileName), ".rdp", StringComparison.OrdinalIgnoreCase))
                {
                    connections = new[] { ImportExportManager.BuildRDPConnection(File.ReadAllText(fileName)) };
                }
                else
                {
                    string masterKey = null;
                    // The file is deserialized here only to test its Data part. A non-empty Data
                    // is taken as a file with a master key, and the user is asked for it;
                    // cancelling that prompt gives null and ends the import.
                    // ReadConnectionsFromRDMFile then reads the file again with the key.
                    if (!string.IsNullOrEmpty(SerializationManager.LoadObjectFromString<RDMExportDocument>(File.ReadAllText(fileName)).Data)
                        && (masterKey = UIService.ShowLoginPassword(UIResources.lblMasterKey, null)) == null)
                    {
                        return;
                    }

                    connections = ImportExportManager.ReadConnectionsFromRDMFile(fileName, masterKey);
                }
            }
            catch (Exception exception)
            {
                // A CryptographicException is reported as a wrong master key; any other failure
                // shows its own message. Either way nothing is imported.
                UIManager.ShowErrorMessage(exception is CryptographicException ? MsgResources.TheMasterKeyIsInvalid : exception.Message);
                return;
            }

            foreach (var connection in connections)
            {
                connection.ImportSource = Path.GetFileName(fileName);
            }

            var window = new ImportItemsWindow();
            window.LoadItems(connections.Select(c => new ImportItem { Name = c.Name, Group = c.Group, Host = ConnectionTypeService.GetHost(c), Tag = c }).ToArray());
            // A cancelled window gives an empty array, so the loops below do nothing and the view
            // is not refreshed.
            var kept = (ResponseType)window.Run() == ResponseType.Ok ? window.SelectedImportItems.Select(item => (Connection)item.Tag).ToArray() : new Connection[0];
            var changeID = window.ChangeID;
            window.Destroy();
            if (changeID)
            {
                // Maps each kept entry's old ID to a new GUID. References between kept entries
                // follow the map: if A's CredentialConnectionID points at kept entry B, it is
                // rewritten to B's new ID. A reference to an entry that was not kept stays
                // unchanged.
                var ids = kept.ToDictionary(c => c.ID.ToString(), c => Guid.NewGuid().ToString(), StringComparer.OrdinalIgnoreCase);
                foreach (var connection in kept)
                {
                    connection.ID = Guid.Parse(ids[connection.ID.ToString()]);
                    // A null reference is looked up as an empty string, because a dictionary
                    // lookup with a null key throws.
                    connection.CredentialConnectionID = ids.TryGetValue(connection.CredentialConnectionID ?? string.Empty, out var id) ? id : connection.CredentialConnectionID;
                    connection.PrivateKeyConnectionID = ids.TryGetValue(connection.PrivateKeyConnectionID ?? string.Empty, out id) ? id : connection.PrivateKeyConnectionID;
                }
            }

            foreach (var connection in kept)
            {
                ConnectionManager.DataSource.SaveConnection(connection);
            }

            if (kept.Length > 0)
            {
                // Logs and refreshes the tree only when at least one entry was saved.
                LogManager.LogDebug($"Imported {kept.Length} entries from {fileName}.");
                UIManager.FrmMain.RefreshView(true);
            }
        }
    }
}
