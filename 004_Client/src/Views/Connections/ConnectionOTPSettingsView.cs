/*
 * Edits a connection's one-time-password settings in a Gtk form built from a builder file. The
 * constructor connects the widgets and builds the key entry and its visibility button.
 * LoadSettings then fills the combos for source mode, combine mode, code size and hash algorithm,
 * and the two lists of OTP entries (data source and private vault), and selects the stored values.
 * Save reads the form back into the connection. The key, account, application, recovery codes,
 * code size, hash and time step are kept only for the Specific source, and the linked entry ID
 * only for the two repository sources. OnCombineModeChange updates a copy of the connection to
 * show the inherited combine mode.
 */
using System;
using System.Collections.Generic;
using Client.Helpers;
using Client.Views.Controls;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client.Views.Connections
{
    public class ConnectionOTPSettingsView : BaseConnectionSettingsView
    {
        /// <summary>
        /// Column indices shared by every list store here: column 0 holds the displayed text,
        /// column 1 holds the enum value or, in the OTP entry stores, the Connection object itself.
        /// </summary>
        private const int COMBOBOX_NAME  = 0;
        private const int COMBOBOX_VALUE = 1;

        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbSource;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeSource;
        [Gtk.Builder.Object] private readonly Gtk.Label    lblSourceInherited;
        [Gtk.Builder.Object] private readonly Gtk.SizeGroup sgCustom;
        [Gtk.Builder.Object] private readonly Gtk.Entry    txtAccount;
        [Gtk.Builder.Object] private readonly Gtk.Entry    txtApplication;
        [Gtk.Builder.Object] private readonly Gtk.SpinButton   sbTimeStep;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbCodeSize;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeCodeSize;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbHashAlgorithm;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeHashAlgorithm;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbOTPConnection;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeOTPConnection;
        [Gtk.Builder.Object] private readonly Gtk.Button    butBrowseOTP;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbOTPPrivateConnection;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeOTPPrivateConnection;
        [Gtk.Builder.Object] private readonly Gtk.Button    butBrowsePrivateOTP;
        [Gtk.Builder.Object] private readonly Gtk.Entry     txtPrivateVaultSearch;
        [Gtk.Builder.Object] private readonly Gtk.Label     lblCombineMode;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbCombineMode;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storeCombineMode;
        [Gtk.Builder.Object] private readonly Gtk.Image  imgCombineModeInfo;
        [Gtk.Builder.Object] private readonly Gtk.Label    lblUsageInherited;
        /// <summary>
        /// These two are not autoconnected; the constructor wraps raw builder objects in them by
        /// hand.
        /// </summary>
        private readonly PasswordEntry txtKey;
        private readonly PasswordVisibilityButton butKeyVisibility;
        
        /// <summary>
        /// Save edits this connection in place.
        /// </summary>
        private readonly Connection            connection;
        /// <summary>
        /// Working copy of the recovery codes. It is replaced only by OnRecoveryCodes and written
        /// back only by Save.
        /// </summary>
        private          RecoveryCodeItem[]    recoveryCodeItems;
        /// <summary>
        /// Copy taken in LoadSettings. Its combine mode follows the combo so the inherited mode can
        /// be computed without touching the edited connection.
        /// </summary>
        private          Connection            clonedConnection;
        private          bool                  isNewEntry;

        public ConnectionOTPSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }

        // This constructor is called when building the entry window from Glade file.
        private ConnectionOTPSettingsView(Connection connection, Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this); // this will create the objects with the Gtk.Builder.Object attribute automatically
            BuilderHelper.Translate(this);
            this.connection = connection;
            // The visibility button must exist before the PasswordEntry, which takes it as an
            // argument.
            butKeyVisibility = new PasswordVisibilityButton(builder.GetRawOwnedObject("butKeyVisibility"));
            txtKey = new PasswordEntry(builder.GetRawOwnedObject("txtKey"), butKeyVisibility);
            imgCombineModeInfo.TooltipText = string.Format(MsgResources.IfXIsSelectedOTPWillBeUsedInSessionSpecificManner, LocalizationManager.GetEnumText(OTPCombineMode.AskCredentials));
            // The key can be revealed only by administrators or on private connections.
            butKeyVisibility.Visible = SecurityManager.IsAdministrator || this.connection.IsPrivate;
            // LoadSettings reads the autoconnected widgets, so it must run last.
            LoadSettings();
        }

        /// <summary>
        /// Falls back to Disabled when no row is active, for example before the combo is populated.
        /// </summary>
        private CredentialSourceMode CurrentSourceMode
        {
            get
            {
                if (!cbSource.GetActiveIter(out var iter))
                {
                    return CredentialSourceMode.Disabled;
                }

                return (CredentialSourceMode)storeSource.GetValue(iter, COMBOBOX_VALUE);
            }
        }

        private OTPCombineMode CurrentCombineMode
        {
            get
            {
                if (!cbCombineMode.GetActiveIter(out var iter))
                {
                    return OTPCombineMode.Default;
                }

                return (OTPCombineMode)storeCombineMode.GetValue(iter, COMBOBOX_VALUE);
            }
        }

        /// <summary>
        /// The getter returns the ID text of the selected Connection, or an empty string when
        /// nothing is selected. The setter walks the store and selects the first row whose
        /// Connection ID text equals the value. Returning true stops the walk. If no row matches,
        /// the current selection stays as it was.
        /// </summary>
        private string OTPConnectionID
        {
            get
            {
                if (cbOTPConnection.GetActiveIter(out var iter) && storeOTPConnection.GetValue(iter, COMBOBOX_VALUE) is Connection conn)
                {
                    return conn.ID.ToString();
                }

                return String.Empty;
            }
            set
            {
                storeOTPConnection.Foreach((model, path, iter) =>
                {
                    if (!(model.GetValue(iter, COMBOBOX_VALUE) is Connection conn))
                    {
                        return false;
                    }


                    if (conn.ID.ToString() != value)
                    {
                        return false;
                    }

                    cbOTPConnection.SetActiveIter(iter);
                    return true;

                });
            }
        }
        
        /// <summary>
        /// Same get/set logic as OTPConnectionID, but on the private vault entry list.
        /// </summary>
        private string OTPPrivateConnectionID
        {
            get
            {
                if (cbOTPPrivateConnection.GetActiveIter(out var iter) && storeOTPPrivateConnection.GetValue(iter, COMBOBOX_VALUE) is Connection conn)
                {
                    return conn.ID.ToString();
                }

                return String.Empty;
            }
            set
            {
                storeOTPPrivateConnection.Foreach((model, path, iter) =>
                {
                    if (!(model.GetValue(iter, COMBOBOX_VALUE) is Connection conn))
                    {
                        return false;
                    }


                    if (conn.ID.ToString() != value)
                    {
                        return false;
                    }

                    cbOTPPrivateConnection.SetActiveIter(iter);
                    return true;

                });
            }
        }

        /// <summary>
        /// Returns false and writes nothing if any of the four combos has no active row. Otherwise
        /// it writes every OTP field and returns true.
        /// </summary>
        public override bool Save()
        {
            if (!cbSource.GetActiveIter(out var iterSource) 
                || !cbCodeSize.GetActiveIter(out var iterCodeSize)
                || !cbHashAlgorithm.GetActiveIter(out var iterHashAlgorithm) 
                || !cbCombineMode.GetActiveIter(out var iterCombineMode))
            {
                return false;
            }

            connection.OTP.SourceMode = (CredentialSourceMode)storeSource.GetValue(iterSource, COMBOBOX_VALUE);
            // Outside Specific mode, key, account and application are cleared to empty strings.
            connection.OTP.Key = connection.OTP.SourceMode == CredentialSourceMode.Specific ? txtKey.Password : String.Empty;
            connection.OTP.QRCodeAccountName = connection.OTP.SourceMode == CredentialSourceMode.Specific ? txtAccount.Text : String.Empty;
            // Recovery codes are cleared to null rather than to an empty array.
            connection.MetaInformation.OTPRecoveryCodes = connection.OTP.SourceMode == CredentialSourceMode.Specific ? recoveryCodeItems : null;
            connection.OTP.QRCodeApplicationName = connection.OTP.SourceMode == CredentialSourceMode.Specific ? txtApplication.Text : String.Empty;
            // Defaults written for non-Specific modes: code size 6, SHA1 and 30 seconds.
            connection.OTP.CodeSize = connection.OTP.SourceMode == CredentialSourceMode.Specific ? (OTPCodeSize)storeCodeSize.GetValue(iterCodeSize, COMBOBOX_VALUE) : OTPCodeSize.OTPCodeSize6;
            connection.OTP.HashAlgorithm = connection.OTP.SourceMode == CredentialSourceMode.Specific ? (OTPHashAlgorithm)storeHashAlgorithm.GetValue(iterHashAlgorithm, COMBOBOX_VALUE) : OTPHashAlgorithm.SHA1;
            connection.OTP.TimeStep = connection.OTP.SourceMode == CredentialSourceMode.Specific ? sbTimeStep.ValueAsInt : 30;

            // The ID comes from the list that matches the mode: Repository reads the data source
            // list, PrivateVaultRepository reads the private vault list, and every other mode
            // clears it. An empty string is also written when the matching list has no selection.
            if (connection.OTP.SourceMode == CredentialSourceMode.Repository)
            {
                connection.OTP.ConnectionID = OTPConnectionID; 
            }
            else if (connection.OTP.SourceMode == CredentialSourceMode.PrivateVaultRepository)
            {
                connection.OTP.ConnectionID = OTPPrivateConnectionID;
            }
            else
            {
                connection.OTP.ConnectionID = string.Empty;
            }

            // The search text is kept only for PrivateVaultSearch.
            connection.OTP.PrivateVaultSearchString = connection.OTP.SourceMode == CredentialSourceMode.PrivateVaultSearch ? txtPrivateVaultSearch.Text : string.Empty;
            // Disabled forces the Default combine mode; every other source keeps the combo's
            // choice.
            connection.OTP.CombineMode = connection.OTP.SourceMode != CredentialSourceMode.Disabled ? CurrentCombineMode : OTPCombineMode.Default;

            return true;
        }

        private void LoadSettings()
        {
            // The clone is taken before any widget is touched, so it reflects the stored settings.
            clonedConnection = connection.Clone(true);
            // An empty or null CreatedBy marks the entry as new; OnCombineModeChange passes this
            // flag when resolving the inherited mode.
            isNewEntry = string.IsNullOrEmpty(connection.CreatedBy);
            // The list order becomes the combo order, with Disabled always first.
            List<CredentialSourceMode> sourceModes = new List<CredentialSourceMode> { CredentialSourceMode.Disabled };

            // Inherit is not offered for VNCDCRelay connections.
            if (connection.ConnectionType != ConnectionType.VNCDCRelay)
            {
                sourceModes.Add(CredentialSourceMode.Inherit);
            }

            sourceModes.Add(CredentialSourceMode.Specific);
            sourceModes.Add(CredentialSourceMode.CurrentSession);

            var privateVaultAvailable = PrivateConnectionManager.IsSupported();

            // Repository is offered when the private vault is unsupported, or is not the current
            // source, or the data source allows credential repositories inside it.
            if (!privateVaultAvailable ||
                !PrivateConnectionManager.IsCurrent || ConnectionManager.DataSourceSettings.AllowCredentialRepositoryInPrivateVault)
            {
                sourceModes.Add(CredentialSourceMode.Repository);
            }

            if (privateVaultAvailable)
            {
                // When the vault is supported, exactly one private option is added. For example,
                // supported, current, with repositories disallowed gives Disabled, Inherit,
                // Specific, CurrentSession, PrivateVaultRepository.
                sourceModes.Add(PrivateConnectionManager.IsCurrent ? CredentialSourceMode.PrivateVaultRepository : CredentialSourceMode.PrivateVaultSearch);
            }

            // CurrentSession gets a custom label instead of its enum text.
            EnumHelper.PopulateLocalizedFromList(cbSource, sourceModes.ToArray(), d => d == connection.OTP.SourceMode, null,
                new Dictionary<CredentialSourceMode, string>{{CredentialSourceMode.CurrentSession, UIResources.lblCurrentSessionCredentials}});


            EnumHelper.PopulateLocalized(cbCombineMode, d => d == connection.OTP.CombineMode,
                connection.ConnectionType == ConnectionType.VNCDCRelay ? new[] { OTPCombineMode.Inherit } : null);

            // Each row stores the full name for display and the Connection itself in column 1,
            // which the ID properties read back.
            UIHelper.GetAvailableOTPEntries(EngineCurrencyManager.DataSourceEngine)
                .ForEach(conn => storeOTPConnection.AppendValues(conn.NameFull, conn));

            UIHelper.GetAvailableOTPEntries(EngineCurrencyManager.PrivateVaultEngine)
                .ForEach(conn => storeOTPPrivateConnection.AppendValues(conn.NameFull, conn));


            // This must come after both stores are filled, or the ID setters find no row to
            // select. The ID is selected only in the list that matches the stored mode.
            switch (connection.OTP.SourceMode)
            {
                case CredentialSourceMode.Repository:
                    OTPConnectionID = connection.OTP.ConnectionID;
                    break;
                case CredentialSourceMode.PrivateVaultRepository:
                    OTPPrivateConnectionID = connection.OTP.ConnectionID;
                    break;
            }

            txtKey.Password = connection.OTP.Key;
            txtAccount.Text = connection.OTP.QRCodeAccountName;
            recoveryCodeItems = connection.MetaInformation.OTPRecoveryCodes;
            txtApplication.Text = connection.OTP.QRCodeApplicationName;
            sbTimeStep.Value = connection.OTP.TimeStep;
            txtPrivateVaultSearch.Text = connection.OTP.PrivateVaultSearchString;

            EnumHelper.PopulateLocalized<OTPCodeSize>(cbCodeSize, d => d == connection.OTP.CodeSize, null, null);
            EnumHelper.PopulateLocalized<OTPHashAlgorithm>(cbHashAlgorithm, d => d == connection.OTP.HashAlgorithm, null, null);
        }

        private void OnBrowseOTP(object sender, EventArgs args)
        {
            // The selection is applied only when the browse result is a Connection. It goes
            // through the setter, so an entry that is not in the combo list leaves the selection
            // unchanged.
            if (ActionManager.BrowseCredentials(EngineCurrencyManager.DataSourceEngine.OTPCredentials) is Connection connSelected)
            {
                OTPConnectionID = connSelected.ID.ToString();
            }
        }
        
        private void OnBrowseOTPPrivate(object sender, EventArgs args)
        {
            if (ActionManager.BrowseCredentials(PrivateConnectionManager.Engine.OTPCredentials) is Connection conn)
            {
                OTPPrivateConnectionID = conn.ID.ToString();
            }
        }

        /// <summary>
        /// Replaces the working codes only when the window closes with OK. The finally block
        /// destroys the window even if Run throws.
        /// </summary>
        private void OnRecoveryCodes(object sender, EventArgs args)
        {
            RecoveryCodesWindow window = new RecoveryCodesWindow(recoveryCodeItems);

            try
            {
                if (window.Run() == (int)Gtk.ResponseType.Ok)
                {
                    recoveryCodeItems = window.OTPRecoveryCodes;
                }
            }
            finally
            {
                window.Destroy();
            }
        }

        /// <summary>
        /// Besides the combine mode, this also toggles the inherited-source label from the current
        /// source mode.
        /// </summary>
        private void OnCombineModeChange(object sender, EventArgs args)
        {
            CredentialSourceMode sourceMode = CurrentSourceMode;
            OTPCombineMode combineMode = CurrentCombineMode;
            lblSourceInherited.Visible = sourceMode == CredentialSourceMode.Inherit;
            // The inherited usage label shows only when the combine mode label is visible and
            // Inherit is chosen.
            lblUsageInherited.Visible = lblCombineMode.Visible && combineMode == OTPCombineMode.Inherit;
            // The clone must carry the new combine mode before the inherited mode is resolved from
            // it on the next line.
            clonedConnection.OTP.CombineMode = CurrentCombineMode;
            lblUsageInherited.Text = LocalizationManager.GetEnumText(OtpHelper.GetInheritedOTPCombineMode(clonedConnection, isNewEntry));
        }
    }
}
