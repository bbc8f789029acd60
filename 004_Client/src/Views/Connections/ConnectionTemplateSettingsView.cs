/*
 * Edits a connection's template settings in a Gtk form built from a builder file. The constructor
 * connects the widgets and stores the edit mode. LoadSettings fills the folder list from
 * TemplateManager, skipping empty and repeated names, and copies the template flags, port source,
 * folder and description into the controls. SetControlStates then shows or hides controls based on
 * the edit mode, whether the connection is a session type, and, for credentials, locks the
 * keep-name option. Save copies every control back to the connection, hidden or not, and always
 * returns true.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Localization;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client.Views.Connections
{
    public class ConnectionTemplateSettingsView : BaseConnectionSettingsView
    {
        /// <summary>
        /// Column indices for enum combos. The folder store uses only column 0, which holds the
        /// folder name.
        /// </summary>
        private const int COMBOBOX_COLUMN_NAME = 0;
        private const int COMBOBOX_COLUMN_VALUE = 1;

        [Gtk.Builder.Object] private readonly Gtk.Frame frameTemplateSettings;
        [Gtk.Builder.Object] private readonly Gtk.Label lblTemplateFolder;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbTemplateFolder;
        [Gtk.Builder.Object] private readonly Gtk.TextView txtDescription;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeTemplateFolder;
        [Gtk.Builder.Object] private readonly Gtk.Frame frameUsage;
        [Gtk.Builder.Object] private readonly Gtk.Label lblPortUsage;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkKeepTemplateName;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkKeepTemplateHostOnQuickConnect;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbTemplatePortSource;
        [Gtk.Builder.Object] private readonly Gtk.Frame frameAvailability;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkUseInAddEntry;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkUseInSessionTools;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkUseInHostEntry;
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkUseInQuickConnect;
        [Gtk.Builder.Object] private readonly Gtk.Frame framePermissions;
        [Gtk.Builder.Object] private readonly Gtk.Box boxPermissions;

        /// <summary>
        /// Set in LoadSettings and read in SetControlStates, so LoadSettings must run first.
        /// </summary>
        private bool isSession;
        private readonly Connection connection;

        public ConnectionTemplateSettingsView(Connection connection, ConnectionEditMode connectionEditMode) : this(connection, connectionEditMode, BuilderHelper.CreateBuilder())
        {
        }

        // This constructor is called when building the entry window from Glade file.
        private ConnectionTemplateSettingsView(Connection connection, ConnectionEditMode connectionEditMode, Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this); // this will create the objects with the Gtk.Builder.Object attribute automatically
            BuilderHelper.Translate(this);
            this.connection = connection;
            // ConnectionEditMode must be set before SetControlStates reads it.
            ConnectionEditMode = connectionEditMode;
            LoadSettings();
            SetControlStates();
        }

        /// <summary>
        /// Reads through the combo's own model and falls back to Normal when no row is active.
        /// </summary>
        private TemplatePortSource CurrentTemplatePortSource
        {
            get
            {
                if (!cbTemplatePortSource.GetActiveIter(out var iter))
                {
                    return TemplatePortSource.Normal;
                }

                return (TemplatePortSource)cbTemplatePortSource.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE);
            }
        }

        /// <summary>
        /// Every value is written regardless of visibility, so hidden controls still save their
        /// loaded or forced values. The folder comes from the combo's entry text, so a typed name
        /// that is not in the list is accepted.
        /// </summary>
        public override bool Save()
        {
            connection.Template.UseInQuickConnect = chkUseInQuickConnect.Active;
            connection.Template.UseInAdd = chkUseInAddEntry.Active;
            connection.Template.UseInSessionTool = chkUseInSessionTools.Active;
            connection.Template.UseInHostEntry = chkUseInHostEntry.Active;
            connection.Template.Folder = cbTemplateFolder.Entry.Text;
            connection.Template.KeepTemplateHostOnQuickConnect = chkKeepTemplateHostOnQuickConnect.Active;
            connection.Template.KeepTemplateNameOnUse = chkKeepTemplateName.Active;
            connection.Template.PortSource = CurrentTemplatePortSource;
            connection.Template.Description = txtDescription.Buffer.Text;
            return true;
        }

        /// <summary>
        /// Clears first so repeated calls do not stack rows. Null, empty and repeated names are
        /// skipped; for example A, "", A, B yields A, B.
        /// </summary>
        private void FillTemplateFolders()
        {
            storeTemplateFolder.Clear();

            foreach (string folderName in TemplateManager.TemplateFolders)
            {
                if (!String.IsNullOrEmpty(folderName) && !IsFolderDuplicated(folderName))
                {
                    storeTemplateFolder.AppendValues(folderName);
                }
            }
        }

        /// <summary>
        /// Linear scan of the store for an exact match. Returning true from the callback ends the
        /// walk at the first hit.
        /// </summary>
        private bool IsFolderDuplicated(string folder)
        {
            bool found = false;

            storeTemplateFolder.Foreach((model, path, iter) =>
            {
                // Rows whose first column is not a string are skipped.
                if (!(model.GetValue(iter, 0) is string currentFolder))
                {
                    return false;
                }
                
                if (currentFolder == folder)
                {
                    found = true;
                    return true;
                }

                return false;
            });

            return found;
        }

        private void LoadSettings()
        {
            FillTemplateFolders();

            isSession = ConnectionDefinitionManager.IsSessionType(connection);

            chkUseInAddEntry.Active = connection.Template.UseInAdd;
            chkUseInQuickConnect.Active = connection.Template.UseInQuickConnect;
            chkUseInSessionTools.Active = connection.Template.UseInSessionTool;
            chkUseInHostEntry.Active = connection.Template.UseInHostEntry;
            chkKeepTemplateHostOnQuickConnect.Active = connection.Template.KeepTemplateHostOnQuickConnect;
            chkKeepTemplateName.Active = connection.Template.KeepTemplateNameOnUse;

            EnumHelper.PopulateLocalized<TemplatePortSource>(cbTemplatePortSource, d => d == connection.Template.PortSource, null, null);

            // The folder is set as entry text, so it shows even when it is missing from the list.
            cbTemplateFolder.Entry.Text = connection.Template.Folder;
            txtDescription.Buffer.Text = connection.Template.Description;
        }

        private void SetControlStates()
        {
            lblTemplateFolder.Visible = ConnectionEditMode != ConnectionEditMode.Local;
            cbTemplateFolder.Visible = ConnectionEditMode != ConnectionEditMode.Local;
            chkUseInQuickConnect.Visible = isSession;
            chkUseInSessionTools.Visible = isSession;
            chkUseInHostEntry.Visible = isSession;

            // Credential templates always keep the template name. The check is forced on and
            // locked, overriding the loaded value, so Save writes true.
            if (connection.ConnectionType == ConnectionType.Credential)
            {
                chkKeepTemplateName.Active = true;
                chkKeepTemplateName.Sensitive = false;
            }

            frameTemplateSettings.Visible = ConnectionEditMode != ConnectionEditMode.DefinitionOnly;
            frameUsage.Visible = ConnectionEditMode != ConnectionEditMode.Local;
            // Availability is hidden in both DefinitionOnly and Local modes. Permissions also
            // require permission support and a template that is not local.
            frameAvailability.Visible = ConnectionEditMode != ConnectionEditMode.DefinitionOnly && ConnectionEditMode != ConnectionEditMode.Local;
            framePermissions.Visible = TemplateManager.IsPermissionSupported && !connection.LocalTemplate && ConnectionEditMode != ConnectionEditMode.DefinitionOnly && ConnectionEditMode != ConnectionEditMode.Local;
            chkKeepTemplateHostOnQuickConnect.Visible = ConnectionEditMode != ConnectionEditMode.DefinitionOnly;
            lblPortUsage.Visible = ConnectionEditMode != ConnectionEditMode.DefinitionOnly;
            cbTemplatePortSource.Visible = ConnectionEditMode != ConnectionEditMode.DefinitionOnly;
        }
    }
}
