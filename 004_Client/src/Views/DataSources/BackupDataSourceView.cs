/*
 * Edits the backup settings of a connection data source: the backup mode, the export folder, file
 * name and master key, the online backup name and the export file version. LoadDataSource fills
 * the mode list and the fields from a data source, and then SetControlStates shows only the panel
 * for the selected mode. SaveDataSource writes the fields back. ValidateDataSource saves into a
 * temporary data source, may ask the user about having no backup, and then passes the check to the
 * descriptor of the chosen mode. The backupConfirmed flag carries the user's answer from Load,
 * through the prompt, to Save.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Helpers;
using Client.Services;
using Client.Views.Controls;
using Client.Windows.Select;
using System;
using Gtk;
using Daldevel.RemoteDesktopManager.Services;
using Button = Gtk.Button;
using Image = Gtk.Image;

namespace Client.Views.DataSources
{
	public class BackupDataSourceView : Grid
	{
		[Builder.Object] readonly Image imgBackup;
        [Builder.Object] readonly ListStore backupStore;
        [Builder.Object] readonly ComboBox cbBackupMode;
        [Builder.Object] readonly Stack stackBackup;
        [Builder.Object] readonly Entry txtFolder;
        [Builder.Object] readonly Entry txtFilename;
        [Builder.Object] readonly Entry txtBackupName;
        [Builder.Object] readonly Button butFolder;
        [Builder.Object] readonly Button butFilename;
        [Builder.Object] readonly Button butMasterKeyView;
        [Builder.Object] readonly Button butVariables;
        [Builder.Object] readonly Button butBackupName;
		[Builder.Object] readonly LinkButton lnkOnlineBackup;
        [Builder.Object] readonly Label lblExportFileVersion;
        [Builder.Object] readonly ComboBox cbExportFileVersion;
        [Builder.Object] readonly ListStore storeExportFileVersion;
        /// <summary>
        /// Not bound by the builder: it is built in the constructor from the raw entry widget,
        /// paired with the show/hide button.
        /// </summary>
        readonly PasswordEntry txtMasterKey;

        /// <summary>
        /// Whether the user has already answered the "no backup configured" prompt. It is loaded
        /// from and saved to the data source, and set to true when there is no data source.
        /// </summary>
        bool backupConfirmed;

        public BackupDataSourceView(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// The root widget is the builder object named after this class. Autoconnect must run
        /// first, because it binds the [Builder.Object] fields used below.
        /// </summary>
        private BackupDataSourceView(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetRawOwnedObject(nameof(BackupDataSourceView)))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            new PasswordVisibilityButton(builder.GetRawOwnedObject("butMasterKeyView"));
            this.txtMasterKey = new PasswordEntry(builder.GetRawOwnedObject("txtMasterKey"), builder.GetObject("butMasterKeyView") as Button);
            this.lnkOnlineBackup.Uri = "https://helpcloud.example/onlinebackup_introduction.htm";

		}

        BackupConnectionType BackupConnectionType
        {
            get
            {
                // Column 1 of the mode model holds the BackupDescriptor that LoadDataSource
                // appended. When no row is active, for example before loading, the mode counts as
                // NoBackup.
                if (cbBackupMode.GetActiveIter(out var iter))
                {
                    return ((BackupDescriptor)cbBackupMode.Model.GetValue(iter, 1)).BackupConnectionType;
                }

                return BackupConnectionType.NoBackup;
            }
        }

        BackupDescriptor CurrentBackupDescriptor
        {
            get
            {
                // Falls back to the NoBackup descriptor when the manager has none for the mode, so
                // ValidateDataSource always has a descriptor to call.
                var backupDescriptor = BackupManager.Find(this.BackupConnectionType);
                if (backupDescriptor == null)
                {
                    return BackupManager.NoBackupDescriptor;
                }
                return backupDescriptor;
            }
        }
        string Folder { get => txtFolder.Text; set => txtFolder.Text = value; }
        string Filename { get => txtFilename.Text; set => txtFilename.Text = value; }
        string MasterKey { get => txtMasterKey.Password; set => txtMasterKey.Password = value; }
        string BackupName { get => txtBackupName.Text; set => txtBackupName.Text = value; }
        
        public void LoadDataSource(BaseConnectionDataSource connectionDataSource)
        {
            imgBackup.Pixbuf = (ImageResources.GetSectionImage(SvgNames.Backup)).ToPixbuf();
            if (connectionDataSource != null)
            {
                EnumHelper.EachValue<BackupConnectionType>(backupType =>
                {
                    var backupDescriptor = BackupManager.Find(backupType);
                    // Each row stores the display name and the descriptor. If the store is not
                    // bound, TreeIter.Zero is used, so SetActiveIter receives an empty iterator.
                    var iter = this.backupStore?.AppendValues(backupDescriptor.Name, backupDescriptor) ?? TreeIter.Zero;
                    if (backupType == connectionDataSource.BackupConnectionType)
                    {
                        cbBackupMode.SetActiveIter(iter);
                    }
                }  , BackupConnectionType.Legacy);

                backupConfirmed = connectionDataSource.BackupConfirmed;
                BackupName = connectionDataSource.OnlineBackupDataSourceName;
                Filename = connectionDataSource.BackupFileName;
                Folder = connectionDataSource.BackupDirectory;
                MasterKey = connectionDataSource.BackupMasterkey;

                // Fills the version combo and selects the entry that equals the saved
                // BackupFileVersion. In the null branch the combo is not filled.
                EnumHelper.PopulateLocalized<RDMExportVersion>(cbExportFileVersion, value => value == connectionDataSource.BackupFileVersion);
            }
            else
            {
                backupConfirmed = true;
                BackupName = String.Empty;
                Filename = String.Empty;
                Folder = String.Empty;
                MasterKey = String.Empty;
            }

            // Brings panel visibility in line with the loaded mode. With a null data source no
            // mode row is selected, so the mode reads as NoBackup and the stack is hidden.
            this.SetControlStates();
        }

        public void SaveDataSource(BaseConnectionDataSource connectionDataSource)
        {
            if (connectionDataSource == null)
            {
                return;
            }

            // Every mode-specific field is first cleared and then only the chosen mode's fields
            // are written back. For example, switching from Export to Online drops the saved
            // folder, file name and master key.
            connectionDataSource.BackupConnectionType = BackupConnectionType;
            connectionDataSource.OnlineBackupDataSourceName = String.Empty;
            connectionDataSource.BackupFileName = String.Empty;
            connectionDataSource.BackupDirectory = String.Empty;
            connectionDataSource.BackupMasterkey = String.Empty;
            connectionDataSource.BackupConfirmed = backupConfirmed;
            // The version is only overwritten when a row is active, otherwise the target keeps its
            // current value. Column 1 holds the RDMExportVersion value.
            if (cbExportFileVersion.GetActiveIter(out var versionIter))
            {
                connectionDataSource.BackupFileVersion = (RDMExportVersion)storeExportFileVersion.GetValue(versionIter, 1);
            }

            switch (BackupConnectionType)
            {
                case BackupConnectionType.Export:
                    connectionDataSource.BackupFileName = Filename;
                    connectionDataSource.BackupDirectory = Folder;
                    connectionDataSource.BackupMasterkey = MasterKey;
                    break;
                case BackupConnectionType.Online:
                    connectionDataSource.OnlineBackupDataSourceName = BackupName;
                    break;
            }
        }

        public void SetControlStates()
        {
            // Modes not listed here leave the stack's visibility as it was.
            switch (BackupConnectionType)
            {
                case BackupConnectionType.NoBackup:
                    stackBackup.Visible = false;
                    break;
                case BackupConnectionType.Export:
                    stackBackup.SetVisibleChildFull("FileStack", StackTransitionType.None);
                    stackBackup.Visible = true;
                    break;
                case BackupConnectionType.Online:
                    stackBackup.SetVisibleChildFull("OnlineStack", StackTransitionType.None);
                    stackBackup.Visible = true;
                    break;
            }

            // The version selector is shown for Export and Online only, so it is hidden for
            // NoBackup.
            lblExportFileVersion.Visible = cbExportFileVersion.Visible = BackupConnectionType == BackupConnectionType.Export || BackupConnectionType == BackupConnectionType.Online;
        }

        public bool ValidateDataSource()
        {
            // Saves into a throwaway XmlConnectionDataSource, so validation never changes the
            // caller's data source.
            var dataSource = new XmlConnectionDataSource();
            SaveDataSource(dataSource);

            if (!backupConfirmed && dataSource.BackupConnectionType == BackupConnectionType.NoBackup)
            {
                // Yes (configure now) returns false to keep the user on this view. No marks the
                // choice as confirmed so the prompt does not come back. Cancel (ask later) leaves
                // it unconfirmed. The flag only persists once SaveDataSource runs.
                switch (UIManager.ShowYesNoCancelMessage(ImageResources.GetSectionImage(SvgNames.Backup), MsgResources.YouDontHaveBackupConfiguredConfigureNow, UIResources.butConfigureNow, UIResources.butDontConfigure, UIResources.butAskLater))
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        return false;
                    case System.Windows.Forms.DialogResult.No:
                        this.backupConfirmed = true;
                        return true;
                    case System.Windows.Forms.DialogResult.Cancel:
                        this.backupConfirmed = false;
                        return true;
                    default:
                        return true;
                }
            }


            return CurrentBackupDescriptor.ValidateDataSource(dataSource);
        }

        void OnBackupModeChange(Object sender, EventArgs args)
        {
            this.SetControlStates();
        }

        void OnFolderSetting(Object sender, EventArgs args)
        {
            // The dialog opens at the user's profile folder. Only Accept copies the chosen path,
            // and the dialog is disposed either way.
            Gtk.FileChooserDialog filechooser = new Gtk.FileChooserDialog(String.Empty, UIManager.GetCurrentModalWindow(), FileChooserAction.SelectFolder, 
                UIResources.lblCancel, Gtk.ResponseType.Cancel, 
                UIResources.lblOpen, Gtk.ResponseType.Accept);
            
            filechooser.SetCurrentFolder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            if (filechooser.Run() == (int)Gtk.ResponseType.Accept)
            {
                txtFolder.Text = (filechooser.Filename);
        
            }
            filechooser.Dispose();
        }

        void OnVariables(Object sender, EventArgs args)
        {
	       var param = new SelectVariableParameter(false)
	       {
		       IncludeGlobal = true,
		       IncludeEnvironment = true
	       };
	       // A blank or null result, such as a cancelled selection, leaves the current master key
	       // unchanged.
	       var variable = UIService.SelectVariable(param);
            if (!String.IsNullOrWhiteSpace(variable))
            {
                this.txtMasterKey.Password = variable;
            }
        }

        void OnBackupName(Object sender, EventArgs args)
        {
	        var backupList = RDMOManager.GetBackupDataSources();
	        // Without a login the selector is not shown and the name stays as it is.
	        if (!RDMOManager.IsLogged)
		        return;
	        OnlineBackupSelectorWindow onlineBackupSelectorWindow = new OnlineBackupSelectorWindow(backupList);

            if (onlineBackupSelectorWindow.Run() == (int)ResponseType.Accept)
            {
                this.BackupName = onlineBackupSelectorWindow.BackupDataSourceName;
            }
            // Destroyed whether or not a name was accepted.
            onlineBackupSelectorWindow.Destroy();
        }
    }
}
