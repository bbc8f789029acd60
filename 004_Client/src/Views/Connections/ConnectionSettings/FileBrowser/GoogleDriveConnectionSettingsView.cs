/*
 * Edits the Google Drive part of a connection in a GTK form built from a builder layout. The
 * constructor copies the stored values into the widgets and then calls SetControlStates. Each
 * handler (browse, show local files, validate, clear validation, use my account settings) changes
 * state first and then calls SetControlStates, which works out visibility and sensitivity from the
 * refresh token and the check boxes. The pending token is kept in a field rather than a widget, so
 * validation can be done or cleared many times before Save copies it to the connection. A policy
 * flag forces the "use my account settings" option off on both load and save, whatever the check
 * box shows.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using RemoteDesktopManager.GoogleDrive;

namespace Client.Views.Connections.ConnectionSettings.FileBrowser
{
    [EditorForTypeDescriptor(typeof(GoogleDriveConnectionTypeDescriptor))]
    public class GoogleDriveConnectionSettingsView : BaseConnectionSettingsView
    {
#pragma warning disable 0649
        [Builder.Object] private readonly Label lblAccountStatus;
        [Builder.Object] private readonly Label lblAccountStatusDescription;
        [Builder.Object] private readonly Entry txtGoogleUsername;
        [Builder.Object] private readonly CheckButton chkUseMyAccountSettings;
        [Builder.Object] private readonly CheckButton chkShowFilesInTreeView;
        [Builder.Object] private readonly Button butValidateGoogleDrive;
        [Builder.Object] private readonly Button butClearValidation;
        [Builder.Object] private readonly Entry txtLocalPath;
        [Builder.Object] private readonly CheckButton chkShowLocalFiles;
#pragma warning restore 0649

        private readonly Connection connection;
        private GoogleDriveClient client;
        /// <summary>
        /// Working refresh token for this form. Null or empty means "not validated" for
        /// SetControlStates. Save writes it to the connection only when account settings are not
        /// used.
        /// </summary>
        private string refreshToken;

        public GoogleDriveConnectionSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// The builder's "MainWidget" becomes the base widget. Autoconnect must run before
        /// Translate and LoadSettings, because both touch widget fields that are null until it
        /// runs.
        /// </summary>
        private GoogleDriveConnectionSettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.connection = connection;

            // LoadSettings must come first, because SetControlStates reads refreshToken and the
            // check box that it sets.
            LoadSettings();
            SetControlStates();
        }

        public override bool Save()
        {
            // The policy overrides the check box, so a ticked box still saves false when
            // DisableMyAccountSettings is on.
            connection.GoogleDrive.UseMyAccountSettings = chkUseMyAccountSettings.Active && !PolicyManager.Policy.DisableMyAccountSettings;

            if (connection.GoogleDrive.UseMyAccountSettings)
            {
                // With account settings in use, the per-connection name and token are blanked so
                // no stale credentials stay stored on the connection.
                connection.GoogleDrive.UserName = string.Empty;
                connection.GoogleDrive.RefreshToken = string.Empty;
            }
            else
            {
                connection.GoogleDrive.UserName = txtGoogleUsername.Text;
                connection.GoogleDrive.RefreshToken = refreshToken;
            }

            connection.GoogleDrive.ShowLocalFiles = chkShowLocalFiles.Active;
            connection.GoogleDrive.LocalPath = txtLocalPath.Text;
            connection.GoogleDrive.ShowFilesInTreeView = chkShowFilesInTreeView.Active;
            // FirstSave is cleared on every save, whatever else changed.
            connection.GoogleDrive.FirstSave = false;

            // There is no validation here, so this page never blocks the save.
            return true;
        }

        private void LoadSettings()
        {
            chkUseMyAccountSettings.Active = connection.GoogleDrive.UseMyAccountSettings && !PolicyManager.Policy.DisableMyAccountSettings;
            // When the credential repository is used, the username entry is left as the layout
            // built it instead of taking the stored name.
            if (!connection.GoogleDrive.UseCredentialRepository)
            {
                txtGoogleUsername.Text = connection.GoogleDrive.UserName;
            }

            chkShowFilesInTreeView.Active = connection.GoogleDrive.ShowFilesInTreeView;
            chkShowLocalFiles.Active = connection.GoogleDrive.ShowLocalFiles;
            txtLocalPath.Text = connection.GoogleDrive.LocalPath;
            refreshToken = connection.GoogleDrive.RefreshToken;
        }

        private void OnBrowse(object sender, EventArgs args)
        {
            // Folder picker, modal to the current modal window, starting in the user's profile
            // folder.
            var fileChooser = new FileChooserDialog(string.Empty, UIManager.GetCurrentModalWindow(), FileChooserAction.SelectFolder, UIResources.lblCancel, ResponseType.Cancel, UIResources.lblOpen, ResponseType.Ok);
            fileChooser.SetCurrentFolder(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile));
            // Only OK with a non-blank folder replaces the path; Cancel or an empty selection
            // keeps the existing text.
            if (fileChooser.Run() == (int)ResponseType.Ok && !string.IsNullOrWhiteSpace(fileChooser.Filename))
            {
                txtLocalPath.Text = fileChooser.Filename;
            }
            fileChooser.Dispose();

            SetControlStates();
        }

        private void OnShowLocalFiles(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnValidateGoogleDrive(object sender, EventArgs args)
        {
            // Whatever the manager returns becomes the working token; a null or empty result
            // leaves the account shown as not validated.
            refreshToken = GoogleDriveManager.ValidateGoogleDriveAccount();
            SetControlStates();
        }

        private void OnClearValidation(object sender, EventArgs args)
        {
            refreshToken = null;
            SetControlStates();
        }

        private void OnUseMyAccountSettings(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void SetControlStates()
        {
            // Example: with token "" the "not validated yet" text shows with Validate visible and
            // Clear hidden; with any non-empty token the validated text quotes the current
            // username and the buttons swap.
            if (string.IsNullOrEmpty(refreshToken))
            {
                lblAccountStatusDescription.Text = MsgResources.TheAccountNotValidatedYet;
                butValidateGoogleDrive.Visible = true;
            }
            else
            {
                lblAccountStatusDescription.Text = string.Format(MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, txtGoogleUsername.Text);
                butValidateGoogleDrive.Visible = false;
            }

            // Exactly one of Validate and Clear is visible at a time.
            butClearValidation.Visible = !butValidateGoogleDrive.Visible;
            chkUseMyAccountSettings.Visible = !PolicyManager.Policy.DisableMyAccountSettings;
            // While a token is held, the account-settings box is disabled and forced off, so a
            // validated account and account settings are never both selected.
            chkUseMyAccountSettings.Sensitive = string.IsNullOrEmpty(refreshToken);
            if (!chkUseMyAccountSettings.Sensitive)
            {
                chkUseMyAccountSettings.Active = false;
            }

            // The username stays editable only when not using account settings and not validated,
            // so the name quoted in the validated message can't change under a held token.
            txtGoogleUsername.Sensitive = !chkUseMyAccountSettings.Active && string.IsNullOrEmpty(refreshToken);
            // With account settings on, the whole validation area is dimmed, because Save discards
            // its token anyway.
            lblAccountStatus.Sensitive = !chkUseMyAccountSettings.Active;
            lblAccountStatusDescription.Sensitive = !chkUseMyAccountSettings.Active;
            butClearValidation.Sensitive = !chkUseMyAccountSettings.Active;
            butValidateGoogleDrive.Sensitive = !chkUseMyAccountSettings.Active;
        }
    }
}
