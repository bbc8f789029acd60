/*
 * Shows and saves the advanced settings of one connection entry: read-only identifiers, a launch
 * command line, and combo boxes whose meaning depends on the entry's kind. The constructor
 * classifies the entry once into boolean flags. LoadConnection then fills the widgets and
 * SetControlStates shows only the rows that apply; both read the flags, so they must run after
 * them. Save reads the same flags and writes each combo's choice back into the connection;
 * cbDefaultAction and cbUsernameFormat are shared across kinds. The clipboard handlers copy a
 * command line or a protocol URI for the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;
using Entry = Gtk.Entry;
using Label = Gtk.Label;

namespace Client.Views.Connections
{
    public class ConnectionAdvancedSettingsView : BaseConnectionSettingsView
    {
        /// <summary>
        /// Model column that holds the enum value of each combo row. The SetValue calls in
        /// LoadConnection and every read in Save use it.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;

        [Builder.Object] private readonly Entry txtDatabaseID;
        [Builder.Object] private readonly Entry txtDataSourceID;
        [Builder.Object] private readonly Entry txtSessionID;
        [Builder.Object] private readonly Entry txtCommandLine;

        [Builder.Object] private readonly Label lblAllowMultipleConnection;
        [Builder.Object] private readonly ComboBox cbAllowMultipleConnection;
        [Builder.Object] private readonly Label lblUsernameFormat;
        [Builder.Object] private readonly ComboBox cbUsernameFormat;
        [Builder.Object] private readonly Label lblDefaultAction;
        [Builder.Object] private readonly ComboBox cbDefaultAction;
        [Builder.Object] private readonly Label lblDisplayMode;
        [Builder.Object] private readonly ComboBoxText cbDisplayMode;

        private readonly Connection connection;
        private bool isCredentialEntry;
        private bool isDataEntry;
        private bool isDisplayModeChoice;
        private bool isGroupEntry;
        private bool isPlaylistEntry;
        private bool isSessionEntry;
        private bool isSessionOrVpn;
        private bool isSyncEntry;
        private bool isViewMode;
        private bool isVPNEntry;
        private bool isWebDataEntry;

        public ConnectionAdvancedSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder()) { }

        /// <summary>
        /// Autoconnect binds the [Builder.Object] fields and handlers first, since Translate,
        /// LoadConnection and SetControlStates all touch those widgets.
        /// </summary>
        private ConnectionAdvancedSettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;

            // The classification is taken once here. Save, LoadConnection and SetControlStates
            // read these cached flags rather than asking again.
            isSessionEntry = ConnectionDefinitionManager.IsSessionType(this.connection, false);
            isDataEntry = ConnectionDefinitionManager.IsDataEntryType(this.connection, false);
            isCredentialEntry = ConnectionDefinitionManager.IsCredentialType(this.connection, false);
            isVPNEntry = ConnectionDefinitionManager.IsVPNType(this.connection, false);
            isSyncEntry = ConnectionDefinitionManager.IsSyncType(this.connection, false);
            isPlaylistEntry = ConnectionDefinitionManager.IsPlaylistType(this.connection, false);
            isGroupEntry = ConnectionDefinitionManager.IsGroupType(this.connection, false);
            isWebDataEntry = ConnectionDefinitionManager.IsWebDataEntry(this.connection, false);

            // Sync and playlist entries are excluded even when they also report a session or VPN
            // type. For example, an entry that is both a session and a sync type gives false, so
            // its multiple-connection row stays hidden.
            isSessionOrVpn = (isSessionEntry || isVPNEntry) && !isSyncEntry && !isPlaylistEntry;

            // The entry chooses how it opens only when its type can open both ways.
            var descriptor = ConnectionTypeManager.Find(this.connection);
            // A type that is not found leaves the display-mode row hidden, and Save then leaves
            // OpenEmbedded untouched.
            isDisplayModeChoice = descriptor != null && descriptor.SupportEmbedded && descriptor.SupportExternal;

            LoadConnection();
            SetControlStates();
        }

        /// <summary>
        /// Writes only the settings whose flag is set, and a combo with no active row leaves its
        /// property unchanged. Always returns true, so this page never blocks saving.
        /// </summary>
        public override bool Save()
        {
            if (isSessionOrVpn)
            {
                if (cbAllowMultipleConnection.GetActiveIter(out TreeIter allowMultipleIter))
                {
                    connection.MetaInformation.AllowMultipleConnections = (DefaultBoolean)cbAllowMultipleConnection.Model.GetValue(allowMultipleIter, COMBOBOX_COLUMN_VALUE);
                }

                if (cbUsernameFormat.GetActiveIter(out TreeIter userNameFormatIter)) 
                {
                    connection.UserNameFormat = (ConnectionUserNameFormat)cbUsernameFormat.Model.GetValue(userNameFormatIter, COMBOBOX_COLUMN_VALUE);
                }
            }

            // cbDefaultAction holds GroupEntryAction, DataEntryAction or CredentialEntryAction
            // values, depending on which kind LoadConnection filled it for, and each cast here
            // matches that kind.
            if (isGroupEntry && cbDefaultAction.GetActiveIter(out TreeIter defaultActionIter))
            {
                connection.GroupDetails.DefaultAction = (GroupEntryAction)cbDefaultAction.Model.GetValue(defaultActionIter, COMBOBOX_COLUMN_VALUE);
            }

            if (isDataEntry && cbDefaultAction.GetActiveIter(out TreeIter dataEntryActionIter))
            {
                connection.DataEntry.DefaultAction = (DataEntryAction)cbDefaultAction.Model.GetValue(dataEntryActionIter, COMBOBOX_COLUMN_VALUE);
            }

            if (isCredentialEntry)
            {
                if (cbDefaultAction.GetActiveIter(out TreeIter credentialDefaultActionIter))
                {
                    connection.Credentials.DefaultAction = (CredentialEntryAction)cbDefaultAction.Model.GetValue(credentialDefaultActionIter, COMBOBOX_COLUMN_VALUE);
                }

                if (cbUsernameFormat.GetActiveIter(out TreeIter credentialUserNameFormatIter))
                {
                    connection.UserNameFormat = (ConnectionUserNameFormat)cbUsernameFormat.Model.GetValue(credentialUserNameFormatIter, COMBOBOX_COLUMN_VALUE);
                }
            }

            if (isWebDataEntry && cbUsernameFormat.GetActiveIter(out TreeIter webDataEntryFormatIter))
            {
                connection.UserNameFormat = (ConnectionUserNameFormat)cbUsernameFormat.Model.GetValue(webDataEntryFormatIter, COMBOBOX_COLUMN_VALUE);
            }

            if (isDisplayModeChoice)
            {
                // Index 0 is the embedded item because LoadConnection appends it first: index 0
                // stores true and index 1 stores false.
                connection.OpenEmbedded = cbDisplayMode.Active == 0;
            }

            return true;
        }

        private void LoadConnection()
        {
            // The identifier fields and the command line are filled for every kind of entry.
            txtDataSourceID.Text = ConnectionManager.DataSource.ID.ToString();
            txtDatabaseID.Text = Kernel.DataSourceService.DBID;
            txtSessionID.Text = connection.ID.ToString();
            // Both items are appended before Active is set, so indexes 0 and 1 exist when the
            // stored choice is selected.
            cbDisplayMode.AppendText(Daldevel.RemoteDesktopManager.Properties.UIResources.lblOpenEmbedded);
            cbDisplayMode.AppendText(Daldevel.RemoteDesktopManager.Properties.UIResources.lblOpenExternal);
            cbDisplayMode.Active = connection.OpenEmbedded ? 0 : 1;
            // The command line names the data source, the entry's repository and the entry itself
            // by ID. OnCommandLine copies this text as shown.
            txtCommandLine.Text = $"remotedesktopmanager /DataSource:{ConnectionManager.DataSource.ID} /Repository:{connection.RepositoryID} /Session:{connection.ID}"; 

            // Filled for every kind even when the row ends up hidden. The default row's text joins
            // the DefaultBoolean_Default resource with the localized global
            // AllowMultipleConnectionPerSession option in parentheses.
            cbAllowMultipleConnection.PopulateLocalized<DefaultBoolean>(value => value == default(DefaultBoolean), null, new Dictionary<DefaultBoolean, string>
            {
                {default(DefaultBoolean), $"{Daldevel.RemoteDesktopManager.Properties.BusinessResources.DefaultBoolean_Default} ({LocalizationManager.GetEnumText(OptionManager.Options.AllowMultipleConnectionPerSession)})"},
            });

            // The username-format combo is filled once here for all kinds, with its default row
            // labelled by lblNoChange. The branches below only select the entry's current value in
            // it.
            cbUsernameFormat.PopulateLocalized<ConnectionUserNameFormat>(value => value == default(ConnectionUserNameFormat), null, new Dictionary<ConnectionUserNameFormat, string>
            {
                {default(ConnectionUserNameFormat), Daldevel.RemoteDesktopManager.Properties.UIResources.lblNoChange},
            });

            if (isSessionOrVpn)
            {
                cbAllowMultipleConnection.SetValue<DefaultBoolean>(value => value == connection.MetaInformation.AllowMultipleConnections, COMBOBOX_COLUMN_VALUE);
                cbUsernameFormat.SetValue<ConnectionUserNameFormat>(value => value == connection.UserNameFormat, COMBOBOX_COLUMN_VALUE);
            }

            if (isGroupEntry)
            {
                // Group, data and credential entries each fill cbDefaultAction with their own
                // action enum, and the lambda matches the entry's current action.
                cbDefaultAction.PopulateLocalized<GroupEntryAction>(value => value == connection.GroupDetails.DefaultAction, null, null);
            }

            if (isDataEntry)
            {
                // Trace: a Network entry without Web or WebCredential gets View,
                // LaunchBrowserExtension and Show in this list but not Start. An entry with none
                // of those five types gets all four, and one with Web gets an empty list. The list
                // goes to PopulateLocalized as its second argument.
                List<DataEntryAction> hideDefaults = new List<DataEntryAction>();
                
                if (!connection.DataEntry.HasType(DataEntryConnectionType.Web) &&
                    !connection.DataEntry.HasType(DataEntryConnectionType.WebCredential))
                {
                    hideDefaults.Add(DataEntryAction.View);
                    hideDefaults.Add(DataEntryAction.LaunchBrowserExtension);
                    hideDefaults.Add(DataEntryAction.Show);

                    if (!connection.DataEntry.HasType(DataEntryConnectionType.Network) &&
                        !connection.DataEntry.HasType(DataEntryConnectionType.SecurityToken) &&
                        !connection.DataEntry.HasType(DataEntryConnectionType.UserInterface))
                    {
                        hideDefaults.Add(DataEntryAction.Start);
                    }
                }

                cbDefaultAction.PopulateLocalized<DataEntryAction>(value => value == connection.DataEntry.DefaultAction, hideDefaults.ToArray(), null);
                cbUsernameFormat.SetValue<ConnectionUserNameFormat>(value => value == connection.UserNameFormat, COMBOBOX_COLUMN_VALUE);
            }

            if (isCredentialEntry)
            {
                cbDefaultAction.PopulateLocalized<CredentialEntryAction>(value => value == connection.Credentials.DefaultAction, null, null);
                cbUsernameFormat.SetValue<ConnectionUserNameFormat>(value => value == connection.UserNameFormat, COMBOBOX_COLUMN_VALUE);
            }
        }

        private void SetControlStates()
        {
            // Each label shares its combo's visibility, and each condition matches the flags under
            // which Save reads that combo.
            lblAllowMultipleConnection.Visible = cbAllowMultipleConnection.Visible = isSessionOrVpn;
            lblUsernameFormat.Visible = cbUsernameFormat.Visible = isSessionOrVpn || isCredentialEntry || isWebDataEntry;
            lblDefaultAction.Visible = cbDefaultAction.Visible = isGroupEntry || isCredentialEntry || isDataEntry;
            lblDisplayMode.Visible = cbDisplayMode.Visible = isDisplayModeChoice;
        }

        /// <summary>
        /// Copies the text exactly as shown in txtCommandLine, then repeats it in the message after
        /// the copied notice.
        /// </summary>
        private void OnCommandLine(object sender, EventArgs args)
        {
            ClipboardManager.SetText(txtCommandLine.Text);
            UIManager.ShowMessage($"{Daldevel.RemoteDesktopManager.Properties.MsgResources.CommandLineCopiedToClipboard}\n{txtCommandLine.Text}");
        }

        private void OnCreateDesktopAlias(object sender, EventArgs args) { }

        private void OnCreateWebUrl(object sender, EventArgs args)
        {
            // The URI comes from ProtocolHandlerManager for the View action on this entry. It is
            // copied and then appended to the message text.
            string uri = ProtocolHandlerManager.GenerateUri(connection, ProtocolHandlerAction.View);
            ClipboardManager.SetText(uri);
            UIManager.ShowMessage($"{Daldevel.RemoteDesktopManager.Properties.MsgResources.CopyWebProtocolHandler}{uri}");
        }
    }
}
