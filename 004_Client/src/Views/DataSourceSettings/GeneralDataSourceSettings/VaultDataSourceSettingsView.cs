/*
 * Presents the data source's general vault settings in a Gtk frame built from a UI definition, and
 * writes them back on demand. The private constructor binds the widgets, translates them, fills
 * every control from the current settings with LoadSettings, and then sets visibility and enabled
 * states with SetControlStates. Toggle signals call OnToggle, which reruns SetControlStates so
 * that each dependent spin button and its label follow their checkbox. Save clones the settings,
 * copies each control's value into the clone and passes the clone to
 * DataSourceManager.SaveDataSourceSettings.
 */
using System;
using Client.Helpers;
using Client.Interfaces;
using Gtk;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client.Views.DataSourceSettings.GeneralDataSourceSettings
{
    public class VaultDataSourceSettingsView : Gtk.Frame, ISettingPage
    {
        /// <summary>
        /// Index of the model column from which the three Current* getters read the enum value of
        /// the active combo row.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;

        /// <summary>
        /// Fields marked Builder.Object are filled by builder.Autoconnect in the constructor, so
        /// they are null until that call has run.
        /// </summary>
        [Builder.Object] private readonly Grid gridLogs;
        [Builder.Object] private readonly Label lblCheckInMinutes;
        [Builder.Object] private readonly Label lblDays;
        [Builder.Object] private readonly Label lblMinimumLengthChar;
        [Builder.Object] private readonly SpinButton sbAutomaticCheckInAfter;
        [Builder.Object] private readonly SpinButton sbMinimumCommentLength;
        [Builder.Object] private readonly SpinButton sbFileSize;
        [Builder.Object] private readonly SpinButton sbFlagAsClosedDays;
        [Builder.Object] private readonly CheckButton chkAllowUserSpecificSettings;
        [Builder.Object] private readonly CheckButton chkAllowDatabaseCleanUp;
        [Builder.Object] private readonly CheckButton chkAllowShortcuts;
        [Builder.Object] private readonly CheckButton chkAllowConnectionStates;
        [Builder.Object] private readonly CheckButton chkAllowVirtualFolders;
        [Builder.Object] private readonly CheckButton chkAutomaticCheckInAfter;
        [Builder.Object] private readonly CheckButton chkAllowLocalFavorites;
        [Builder.Object] private readonly CheckButton chkAllowLogCommentsEditing;
        [Builder.Object] private readonly CheckButton chkAutomaticFlagAsClosedAfter;
        [Builder.Object] private readonly ComboBox cbAllowSubConnections;
        [Builder.Object] private readonly ComboBox cbAddEntryMode;
        [Builder.Object] private readonly ComboBox cbDefaultVaultRootLabel;

        private readonly BaseConnectionDataSource dataSource;

        public VaultDataSourceSettingsView(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// With no active row this returns default(DefaultBoolean), the enum's zero value, so Save
        /// still writes a value.
        /// </summary>
        private DefaultBoolean CurrentAllowSubConnections
        {
            get
            {
                TreeIter iter;
                return cbAllowSubConnections.GetActiveIter(out iter) ? (DefaultBoolean)cbAllowSubConnections.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE) : default(DefaultBoolean);
            }
        }

        private AddEntryMode CurrentAddEntryMode
        {
            get
            {
                TreeIter iter;
                return cbAddEntryMode.GetActiveIter(out iter) ? (AddEntryMode)cbAddEntryMode.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE) : default(AddEntryMode);
            }
        }
        
        private VaultRootLabel CurrentDefaultVaultRootLabel
        {
            get
            {
                TreeIter iter;
                return cbDefaultVaultRootLabel.GetActiveIter(out iter) ? (VaultRootLabel)cbDefaultVaultRootLabel.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE) : default(VaultRootLabel);
            }
        }

        /// <summary>
        /// Autoconnect must come before Translate, LoadSettings and SetControlStates, because all
        /// three touch the bound widget fields.
        /// </summary>
        private VaultDataSourceSettingsView(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.dataSource = dataSource;

            LoadSettings();
            SetControlStates();
        }

        public bool Save()
        {
            // Edits go into a clone, and only that clone is handed to SaveDataSourceSettings.
            var settings = dataSource.GetDataSourceSettings().Clone();

            settings.AddEntryMode = CurrentAddEntryMode;
            settings.DefaultVaultRootLabel = CurrentDefaultVaultRootLabel;
            
            settings.AllowVirtualGroups = chkAllowVirtualFolders.Active;
            settings.AllowConnectionStates = chkAllowConnectionStates.Active;
            settings.AllowLogCommentsEditing = chkAllowLogCommentsEditing.Active;
            settings.CommentMinimumLength = sbMinimumCommentLength.ValueAsInt;
            // The checkbox shows "allow", but the stored flag means "disable", so the value is
            // negated here and again in LoadSettings.
            settings.DisableLocalFavorites = !chkAllowLocalFavorites.Active;
            settings.FlagAsClosedAutomatically = chkAutomaticFlagAsClosedAfter.Active;
            settings.FlagAsClosedAutomaticallyDays = sbFlagAsClosedDays.ValueAsInt;

            settings.AllowUserSpecificSettings = chkAllowUserSpecificSettings.Active;
            settings.AllowShortcuts = chkAllowShortcuts.Active;
            settings.AllowDatabaseCleanUp = chkAllowDatabaseCleanUp.Active;

            settings.AllowSubConnection = CurrentAllowSubConnections;

            // Auto check-in is stored as on only when the checkbox is both sensitive and checked.
            // Otherwise the minutes are reset to 60: an unchecked box with 15 in the spin button
            // saves IsAutoCheckIn false and AutoCheckInAfter 60.
            settings.IsAutoCheckIn = chkAutomaticCheckInAfter.Sensitive && chkAutomaticCheckInAfter.Active;
            if (settings.IsAutoCheckIn)
            {
                settings.AutoCheckInAfter = sbAutomaticCheckInAfter.ValueAsInt;
            }
            else
            {
                settings.AutoCheckInAfter = 60;
            }

            settings.MaxFileSizeMByte = sbFileSize.ValueAsInt;

            DataSourceManager.SaveDataSourceSettings(dataSource, settings);

            // Always reports success; no control value is validated here.
            return true;
        }

        private void LoadSettings()
        {
            var settings = dataSource.GetDataSourceSettings();

            chkAllowVirtualFolders.Active = settings.AllowVirtualGroups;
            chkAllowConnectionStates.Active = settings.AllowConnectionStates;
            chkAllowLogCommentsEditing.Active = settings.AllowLogCommentsEditing;
            sbMinimumCommentLength.Value = settings.CommentMinimumLength;
            chkAutomaticFlagAsClosedAfter.Active = settings.FlagAsClosedAutomatically;
            sbFlagAsClosedDays.Value = settings.FlagAsClosedAutomaticallyDays;
            chkAllowLocalFavorites.Active = !settings.DisableLocalFavorites;

            chkAllowUserSpecificSettings.Active = settings.AllowUserSpecificSettings;
            chkAllowShortcuts.Active = settings.AllowShortcuts;
            // The shortcut checkbox is hidden when security does not support it, but Save still
            // writes its Active value.
            chkAllowShortcuts.Visible =  dataSource.Security.IsAllowShortcutSupported;
            chkAllowDatabaseCleanUp.Active = settings.AllowDatabaseCleanUp;

            // PopulateLocalized fills the combo with localized enum values and uses the predicate
            // to pick the row matching the stored value.
            EnumHelper.PopulateLocalized<AddEntryMode>(cbAddEntryMode, value => value == settings.AddEntryMode);
            EnumHelper.PopulateLocalized<VaultRootLabel>(cbDefaultVaultRootLabel, r => r == settings.DefaultVaultRootLabel);
            
            EnumHelper.PopulateLocalized<DefaultBoolean>(cbAllowSubConnections, value => value == settings.AllowSubConnection);

            chkAutomaticCheckInAfter.Active = settings.IsAutoCheckIn;
            // The minutes spin button is only loaded when auto check-in is on, so otherwise it
            // keeps the value from the UI definition.
            if (settings.IsAutoCheckIn)
            {
                sbAutomaticCheckInAfter.Value = settings.AutoCheckInAfter;
            }

            sbFileSize.Value = settings.MaxFileSizeMByte;
            // The upper bound in MB comes from the server's MaxUploadSizeByte for an RDM_Server
            // source, and from FileSizeAboluteMaxBytes for any other source. The two integer
            // divisions truncate, so 10485760 bytes gives 10 and 1500000 bytes gives 1.
            int fileSizeLimit = (dataSource.DataSourceType == DataSourceType.RDM_Server ? ((RDMSConnectionDataSource)dataSource).ServerInfo.MaxUploadSizeByte : settings.FileSizeAboluteMaxBytes) / 1024 / 1024;
            sbFileSize.Adjustment.Upper = fileSizeLimit;
        }

        /// <summary>
        /// Each label's sensitivity copies that of its spin button, so the two grey out together.
        /// </summary>
        private void SetControlStates()
        {
            chkAllowVirtualFolders.Visible = VirtualFolderAllowed();
            chkAllowConnectionStates.Visible = dataSource != null && dataSource.State.IsSupported;

            sbAutomaticCheckInAfter.Sensitive = chkAutomaticCheckInAfter.Active;
            lblCheckInMinutes.Sensitive = sbAutomaticCheckInAfter.Sensitive;
            sbMinimumCommentLength.Sensitive = chkAllowLogCommentsEditing.Active;
            lblMinimumLengthChar.Sensitive = sbMinimumCommentLength.Sensitive;

            // This reads the global ConnectionManager.DataSource, not the dataSource field that
            // the view edits.
            gridLogs.Visible = ConnectionManager.DataSource.Log.IsFlagAsClosedAutomaticallySupported;
            sbFlagAsClosedDays.Sensitive = chkAutomaticFlagAsClosedAfter.Active;
            lblDays.Sensitive = sbFlagAsClosedDays.Sensitive;
        }

        /// <summary>
        /// Virtual folders are offered only for a non-null source that is neither an RDM_Server nor
        /// a SQL Server source in RDMS mode.
        /// </summary>
        private bool VirtualFolderAllowed()
        {
            if (dataSource == null)
                return false;

            if (dataSource.DataSourceType == DataSourceType.SQLServer && ((SQLServerConnectionDataSource)dataSource).IsRDMSMode)
                return false;

            if (dataSource.DataSourceType == DataSourceType.RDM_Server)
                return false;

            return true;
        }

        /// <summary>
        /// Handler bound by Autoconnect. For example, checking chkAutomaticCheckInAfter enables the
        /// minutes spin button and its label.
        /// </summary>
        private void OnToggle(object sender, EventArgs args)
        {
            SetControlStates();
        }
    }
}
