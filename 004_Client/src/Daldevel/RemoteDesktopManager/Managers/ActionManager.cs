namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using global::Client.Enums;
    using global::Client.Views.Dashboard;
    using global::Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;

    /// <summary>
    /// What the program's commands do: the menus and dashboard buttons run these through the
    /// states of <see cref="ActionStateManager"/>.
    /// </summary>
    internal static partial class ActionManager
    {
        /// <summary>
        /// The password age chart of the root dashboard reads the entries' password history,
        /// which the program keeps.
        /// </summary>
        internal static bool SupportEntrySecurityAnalyzer => true;

        /// <summary>
        /// Ends the program: the GTK loop stops and the start saves the options.
        /// </summary>
        internal static void QuitApplication()
        {
            Application.Quit();
        }

        /// <summary>
        /// Shows the application log, which can be copied, cleared or opened.
        /// </summary>
        internal static void ApplicationLogs()
        {
            var fileName = FileService.LogFileName;
            var text = File.Exists(fileName) ? File.ReadAllText(fileName) : string.Empty;
            var window = new ViewLogWindow(text, fileName, true, true);
            window.SetMonospace();
            window.Run();
            window.Destroy();
        }

        /// <summary>
        /// Opens the entry the way the mode asks, through the connector its type gives, after the
        /// VPN of the entry, if any; a folder opens its sessions and a session tool runs. An opened
        /// session is kept until it is closed. A data entry or a contact is the program's own
        /// data: viewing it shows its content here. A credential entry opens to the credentials it
        /// gives, as the credential entry action of the preferences says.
        /// </summary>
        internal static void ExecuteEntry(Connection connection, OpenConnectionMode mode)
        {
            if (connection == null || !OpenVPN(connection))
            {
                return;
            }

            if (mode == OpenConnectionMode.Display && connection.ConnectionType is ConnectionType.DataEntry or ConnectionType.Contact)
            {
                ShowEntryContent(connection);
                return;
            }

            if (mode == OpenConnectionMode.Normal && connection.ConnectionType == ConnectionType.Credential)
            {
                switch (OptionManager.Options.DefaultCredentialEntryAction)
                {
                    case CredentialEntryAction.Edit:
                        EditEntry(connection);
                        break;
                    case CredentialEntryAction.CopyPassword:
                        ClipboardManager.SetText(CredentialTypeManager.GetProcessedCredentials(connection, DataEntryConnectionType.Username).Password);
                        break;
                    default:
                        ViewPassword(connection);
                        break;
                }

                return;
            }

            if (connection.ConnectionType == ConnectionType.Group)
            {
                foreach (var entry in GetFolderEntries(connection).Where(c => ConnectionDefinitionManager.IsSessionType(c)))
                {
                    ExecuteEntry(entry, mode);
                }

                UIManager.FrmMain.RefreshDashboard();
                return;
            }

            // A session tool opened on its own runs without a session.
            if (connection.ConnectionType == ConnectionType.SessionTool)
            {
                ExecuteSessionTool(connection, null);
                return;
            }

            // An entry that signs in with a private key is opened with the key it points to,
            // decrypted by the data source (its own key, or the one taken from the key entry).
            if (PrivateKeyManager.SupportPrivateKey(connection))
            {
                connection = connection.Copy();
                ConnectionTypeManager.GetPrivateKey(connection, true);
                PrivateKeyManager.ApplyPrivateKey(connection);
                ConnectionManager.DataSource?.ResolveSensitives(connection);
            }

            var descriptor = ConnectionTypeService.FindConnectorDescriptor(connection);
            var connector = descriptor?.CreateConnector(connection, mode);
            var result = connector?.Connect(connection);
            if (result == null)
            {
                UIManager.ShowErrorMessage(string.Format(MsgResources.UnableToOpenX, connection.Name));
            }
            else if (ConnectionDefinitionManager.IsSessionType(connection))
            {
                OpenedSessions.Add(result);
            }

            CloseVPNWhenEnded(connection, result);
        }

        /// <summary>
        /// Shows the fields of the entry, as its overview gives them, in a window of its own.
        /// </summary>
        private static void ShowEntryContent(Connection connection)
        {
            var dialog = new Dialog(connection.Name, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butClose, ResponseType.Close)
            {
                DefaultWidth = 700,
                DefaultHeight = 500,
            };
            var view = new DashboardSecondaryView(new List<DashboardViewsOption> { DashboardViewsOption.OVERVIEW });
            dialog.ContentArea.PackStart(view, true, true, 0);
            view.LoadConnectionViews(connection);
            dialog.ShowAll();
            dialog.Run();
            dialog.Dispose();
        }

        /// <summary>
        /// Once the main window shows, does to the entry it selected what the link the program was
        /// started with asks (open, view or edit), when the menu item of that action would.
        /// </summary>
        internal static void RunStartAction()
        {
            var state = AutoOpenManager.Action switch
            {
                ProtocolHandlerAction.Open => ActionStateManager.OpenState,
                ProtocolHandlerAction.View => ActionStateManager.ViewState,
                ProtocolHandlerAction.Edit => ActionStateManager.PropertiesState,
                _ => null,
            };
            var source = UIManager.FrmMain.TreeSource;
            var states = new ConnectionControlStates(source);
            if (state != null && source.CurrentConnection?.ID == AutoOpenManager.ConnectionIDs.FirstOrDefault() && state.Visible(source, states) && state.Enabled(source, states))
            {
                state.Command(source);
            }
        }

        /// <summary>
        /// Shows the user name and the password of the entry, those of the record a credential
        /// entry names.
        /// </summary>
        internal static void ViewPassword(Connection connection)
        {
            if (connection == null || !SecurityManager.AllowRevealPassword(connection))
            {
                return;
            }

            var credentials = CredentialTypeManager.GetProcessedCredentials(connection, DataEntryConnectionType.Username);
            var dialog = new MessageDialog(UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, MessageType.Info, ButtonsType.Close, false, string.Empty)
            {
                Text = connection.Name,
                SecondaryText = $"{UIResources.lblUserName} {credentials.UserName}\n{UIResources.lblPassword} {credentials.Password}",
            };
            dialog.Run();
            dialog.Dispose();
        }

        /// <summary>
        /// Replaces the content of the selected document with a file the user picks, where the
        /// document keeps it: in the entry, or beside it in the data source.
        /// </summary>
        internal static void UpdateDocument(IConnectionSource source)
        {
            var connection = source?.CurrentConnection;
            if (connection == null)
            {
                return;
            }

            var fileName = ChooseFile(UIResources.lblUpdateDocument, FileChooserAction.Open, null);
            if (fileName == null)
            {
                return;
            }

            var data = File.ReadAllBytes(fileName);
            connection.Document.Size = data.Length;
            if (connection.Document.Data != null)
            {
                connection.Document.Data = data;
            }
            else
            {
                AttachmentManager.SaveDocumentData(connection, data);
            }

            ConnectionManager.DataSource.SaveConnection(connection);
        }

        /// <summary>
        /// Saves the content of the selected document to a file the user names.
        /// </summary>
        internal static void ExportDocumentAs(IConnectionSource source)
        {
            var connection = source?.CurrentConnection;
            var data = connection == null ? null : connection.Document.Data ?? AttachmentManager.GetDocumentData(connection);
            if (data == null)
            {
                return;
            }

            var fileName = ChooseFile(UIResources.lblSaveDocumentAs, FileChooserAction.Save, connection.Name);
            if (fileName != null)
            {
                File.WriteAllBytes(fileName, data);
            }
        }


        private static string ChooseFile(string title, FileChooserAction action, string name)
        {
            var chooser = new FileChooserDialog(title, UIManager.GetCurrentModalWindow(), action, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Accept)
            {
                DoOverwriteConfirmation = true,
            };
            if (name != null)
            {
                chooser.CurrentName = name;
            }

            var fileName = (ResponseType)chooser.Run() == ResponseType.Accept ? chooser.Filename : null;
            chooser.Dispose();
            return fileName;
        }

        /// <summary>
        /// Edits the entry (or folder, or the root) in the entry editor and saves it when the user
        /// accepts. A folder renamed or moved takes what it holds along.
        /// </summary>
        internal static void EditEntry(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            var copy = connection.Copy();
            if (UIService.ShowConnectionEditor(new ConnectionEditorParameters { Connection = copy }) is ConnectionEditorResult { Edited: true })
            {
                if (copy.ConnectionType == ConnectionType.Group)
                {
                    // A virtual folder saved is a folder entry of its own.
                    copy.GroupDetails.IsVirtual = false;
                    MoveFolder(connection.GroupMain, copy);
                }

                ConnectionManager.DataSource.SaveConnection(copy);
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(copy.ID);
            }
        }

        /// <summary>
        /// Gives the folder the path its name and parent folder now make, and moves the entries
        /// and folders under its old path there.
        /// </summary>
        private static void MoveFolder(string oldPath, Connection folder)
        {
            var parent = folder.GroupMain.Contains('\\') ? folder.GroupMain.Substring(0, folder.GroupMain.LastIndexOf('\\') + 1) : string.Empty;
            folder.Group = parent + folder.Name;
            if (string.Equals(oldPath, folder.Group, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            foreach (var connection in ConnectionManager.DataSource.Engine.Connections.Where(c => c.ID != folder.ID && IsInFolder(c.GroupMain, oldPath)))
            {
                connection.Group = folder.Group + connection.Group.Substring(oldPath.Length);
                ConnectionManager.DataSource.SaveConnection(connection);
            }
        }

        private static bool IsInFolder(string path, string folder)
            => string.Equals(path, folder, StringComparison.CurrentCultureIgnoreCase) || path.StartsWith(folder + "\\", StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// Deletes the entry, or the folder with the entries and folders it holds, from the
        /// current data source once the user confirms it.
        /// </summary>
        internal static void DeleteEntry(Connection connection)
        {
            var isFolder = connection?.ConnectionType == ConnectionType.Group;
            if (connection == null || UIManager.ShowYesNoQuestionMessage(string.Format(isFolder ? MsgResources.DoYouReallyWantToDeleteTheGroupX : MsgResources.DoYouReallyWantToDeleteTheEntryX, connection.Name)) != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }

            var deleted = isFolder ? ConnectionManager.DataSource.Engine.Connections.Where(c => !c.IsTemplate && IsInFolder(c.GroupMain, connection.GroupMain)).ToArray() : new[] { connection };
            foreach (var item in deleted)
            {
                ConnectionManager.DataSource.DeleteConnection(item);
            }

            UIManager.FrmMain.RefreshView(true);
            UIManager.FrmMain.RefreshDashboard();
        }

        /// <summary>
        /// Saves a copy of the entry as a template, edited first in the entry editor with its
        /// Template page.
        /// </summary>
        internal static void SaveAsTemplate(Connection connection)
        {
            if (connection != null)
            {
                var template = connection.Clone(false);
                template.IsTemplate = true;
                ShowConnectionEditor(new ConnectionEditorParameters { Connection = template, ConnectionEditMode = ConnectionEditMode.NewFromTemplate });
            }
        }

        /// <summary>
        /// Adds an entry of the kind (of any type without one) in the folder of the selected node
        /// (at the top for the root), edited in the entry editor first; nothing is saved when the
        /// user cancels. The vault may have entries begun from a template.
        /// </summary>
        internal static void AddEntry(Connection selected, ConnectionType? connectionType)
        {
            if (connectionType == null && ConnectionManager.DataSourceSettings?.AddEntryMode == AddEntryMode.Template)
            {
                AddEntryFromTemplate(selected);
                return;
            }

            var folder = GetFolder(selected);
            var connection = new Connection { ConnectionType = connectionType ?? default, Group = folder };
            if (connectionType == ConnectionType.Group)
            {
                var name = UIService.ShowTextFieldDialog(UIResources.lblAddFolder, string.Empty, UIResources.lblName);
                if (string.IsNullOrWhiteSpace(name))
                {
                    return;
                }

                connection.Name = name.Trim();
                connection.Group = string.IsNullOrEmpty(folder) ? connection.Name : folder + "\\" + connection.Name;
                ConnectionManager.DataSource.SaveConnection(connection);
                UIManager.FrmMain.RefreshView(true);
            }
            else if (ShowConnectionEditor(new ConnectionEditorParameters { Connection = connection }) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            UIManager.FrmMain.SelectConnection(connection.ID);
        }

        /// <summary>
        /// Adds an entry made from the template the user picks among those offered when adding,
        /// in the folder of the selected node; the entry must fill what the template requires.
        /// </summary>
        internal static void AddEntryFromTemplate(Connection selected)
        {
            var template = TemplateManager.SelectHostConnectorTemplate(TemplateService.Templates.Where(t => t.Template.UseInAdd).Select(t => t.ID).ToArray(), false);
            var connection = template == null ? null : TemplateManager.CreateFromTemplate(template.ID.ToString(), false);
            if (connection == null)
            {
                return;
            }

            connection.Group = GetFolder(selected);
            if (ShowConnectionEditor(new ConnectionEditorParameters { Connection = connection }) == System.Windows.Forms.DialogResult.OK)
            {
                UIManager.FrmMain.SelectConnection(connection.ID);
            }
        }

        private static string GetFolder(Connection selected)
            => selected == null || selected.ConnectionType == ConnectionType.Root ? string.Empty : selected.GroupMain;
    }
}
