/*
 * The main editor for a web browser connection: URL, credentials, browser extension matching,
 * display, refresh and tab options. The constructor loads values from the connection, wraps the
 * password widgets, and inserts three authentication sub-pages into a notebook. Handlers toggle
 * sensitivity and visibility or open helper dialogs. Save checks that a URL is present, writes the
 * form fields, asks each notebook page that is an ISettingPage to save, and returns the result of
 * validating the expanded URL. The combo boxes hold their enum value in model column 1, which is
 * read back when saving and on change.
 */
using System;
using Client.Helpers;
using Client.Interfaces;
using Client.Views.Controls;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Views.Connections.ConnectionSettings.WebBrowserConnectionSettings
{
    [EditorForTypeDescriptor(typeof(WebBrowserConnectionTypeDescriptor))]
    public class WebBrowserConnectionSettingsView : BaseConnectionSettingsView
    {
        /// <summary>
        /// Model column read as the enum value from every combo box here.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;
        
#pragma warning disable 0649

        [Builder.Object] private readonly ComboBox cbAuthMode;
        [Builder.Object] private readonly ComboBox cbTabsVisible;
        [Builder.Object] private readonly CheckButton chkAutoRefresh;
        [Builder.Object] private readonly CheckButton chkEnableDWL;
        [Builder.Object] private readonly CheckButton chkForceHttps;
        [Builder.Object] private readonly CheckButton chkRefreshAfterDelay;
        [Builder.Object] private readonly CheckButton chkShowFavicon;
        [Builder.Object] private readonly CheckButton chkShowToolbar;
        [Builder.Object] private readonly CheckButton chkShowUrl;
        [Builder.Object] private readonly CheckButton chkEnablePrivateMode;
        
        [Builder.Object] private readonly Notebook nbAuthModeDetails;

        [Builder.Object] private readonly SpinButton sbAutoRefreshTime;
        [Builder.Object] private readonly SpinButton sbRefreshOnceDelay;
        
        [Builder.Object] private readonly Entry txtDomain;
        [Builder.Object] private readonly Entry txtUsername;
        
        [Builder.Object] private readonly Entry txtUrl;
        
        [Builder.Object] private readonly Label lblCompareType;
        [Builder.Object] private readonly ComboBox cbCompareType;
        [Builder.Object] private readonly ListStore storeCompareType;
        
        [Builder.Object] private readonly Label lblRegex;
        [Builder.Object] private readonly Entry txtRegex;

#pragma warning restore 0649
        
        /// <summary>
        /// Built in code around the builder's widget rather than autoconnected, so it is not a
        /// Builder.Object field.
        /// </summary>
        private readonly PasswordEntry txtPassword;
        
        // AuthenticationView
        private readonly WebBrowserAuthenticationControlIDView authControl;
        private readonly WebBrowserAuthenticationCustomView authCustom;
        private readonly WebBrowserAuthenticationSettingsView authSettings;
        /// <summary>
        /// Loaded in the constructor and written back unchanged in Save; nothing in this view edits
        /// it.
        /// </summary>
        private RecoveryCodeItem[] otpRecoveryCodes;
        private readonly Connection connection;
        private bool hasResolvedOTPCodes;
        
        public WebBrowserConnectionSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }
        
        private WebBrowserConnectionSettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.connection = connection;

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butVisibility"));
            // The password entry gets the same connection through TouchConnection.
            txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), builder.GetObject("butVisibility") as Button){ TouchConnection = this.connection };
            new PasswordStrengthEntry(builder.GetRawOwnedObject("txtPasswordStrength"), txtPassword);

            txtUrl.Text = connection.WebBrowserUrl;

            txtUsername.Text = connection.Web.UserName;
            txtDomain.Text = connection.Web.Domain;
            txtPassword.Password = connection.Web.Password;
            
            chkEnableDWL.Active = connection.Web.EnableWebBrowserExtension;
            // The predicate selects the entry whose value matches the stored compare type.
            EnumHelper.PopulateLocalized<BrowserExtensionLinkerCompareType>(cbCompareType, value => value == connection.Web.BrowserExtensionLinkerCompareType);
            
            txtRegex.Text = connection.Web.RegularExpression;
            
            var authDetailsTitle = LocalizationManager.Source.GetTranslationWithNull("tpSettings", LocalizationManager.UICulture);
            var authDetailsControlIDTitle = LocalizationManager.Source.GetTranslationWithNull("tpHtmlControlID", LocalizationManager.UICulture);
            var authDetailsCustomTitle = LocalizationManager.Source.GetTranslationWithNull("tpCustom", LocalizationManager.UICulture);
            
            authSettings = new WebBrowserAuthenticationSettingsView(connection);
            authControl = new WebBrowserAuthenticationControlIDView(connection);
            authCustom = new WebBrowserAuthenticationCustomView(connection);
            
            // The pages go in at indexes 0, 1 and 2, and all three edit the same connection. Save
            // reaches them through nbAuthModeDetails.Children.
            nbAuthModeDetails.InsertPage(authSettings, new Label(authDetailsTitle), 0);
            nbAuthModeDetails.InsertPage(authControl, new Label(authDetailsControlIDTitle), 1);
            nbAuthModeDetails.InsertPage(authCustom, new Label(authDetailsCustomTitle), 2);
            
            EnumHelper.PopulateLocalized(cbAuthMode, value => value == connection.Web.AuthenticationMode, new [] { WebBrowserAuthenticationMode.Custom, WebBrowserAuthenticationMode.HtmlControlID });
            
            chkShowFavicon.Active = this.connection.Web.ShowFavicon;
            chkShowUrl.Active = this.connection.Web.ShowUrl;
            chkForceHttps.Active = this.connection.Web.ForceHttps;
            chkShowToolbar.Active = this.connection.Web.ShowToolbar;
            chkEnablePrivateMode.Active = this.connection.Web.PrivateSession;
            
            var time = connection.Web.AutomaticRefreshTime;
            chkAutoRefresh.Active = connection.Web.AutomaticRefresh;
            sbAutoRefreshTime.Sensitive = connection.Web.AutomaticRefresh;
            // A stored time of 0 shows as 1, so turning auto-refresh on starts from a usable
            // value. Save writes 0 again when the box is off.
            sbAutoRefreshTime.Value = time > 0 ? time : 1;
            
            // Delayed refresh has no flag of its own: a delay above 0 means enabled. For example,
            // 0 loads unticked and 30 loads ticked with 30.
            chkRefreshAfterDelay.Active = connection.Web.DelayedRefreshTime > 0;
            sbRefreshOnceDelay.Sensitive = connection.Web.DelayedRefreshTime > 0;
            sbRefreshOnceDelay.Value = connection.Web.DelayedRefreshTime;
            
            EnumHelper.PopulateLocalized<WebTabPageMode>(cbTabsVisible, value => value == connection.Web.TabPageMode);
            
            otpRecoveryCodes = connection.MetaInformation.OTPRecoveryCodes;
        }

        public override bool Save()
        {
            // An empty URL stops the save before any field is written. Whitespace passes here and
            // is left to the URL check at the end.
            if (string.IsNullOrEmpty(txtUrl.Text))
            {
                UIManager.ShowErrorMessage(MsgResources.TheWebBrowserUrlIsRequired);
                return false;
            }

            connection.WebBrowserUrl = txtUrl.Text;

            connection.Web.UserName = txtUsername.Text;
            connection.Web.Domain = txtDomain.Text;
            connection.Web.Password = txtPassword.Password;
            connection.Web.EnableWebBrowserExtension = chkEnableDWL.Active;

            // The pattern is cleared first, so it stays empty unless the extension is on and a
            // regular-expression compare type is selected.
            connection.Web.RegularExpression = string.Empty;

            // With the extension off, the stored compare type is left as it was.
            if (chkEnableDWL.Active && cbCompareType.GetActiveIter(out var iter))
            {
                var compareType = (BrowserExtensionLinkerCompareType) storeCompareType.GetValue(iter, COMBOBOX_COLUMN_VALUE);
                connection.Web.BrowserExtensionLinkerCompareType = (BrowserExtensionLinkerCompareType) storeCompareType.GetValue(iter, COMBOBOX_COLUMN_VALUE);

                connection.Web.RegularExpression = (compareType == BrowserExtensionLinkerCompareType.RegularExpression || compareType == BrowserExtensionLinkerCompareType.FormsRegularExpression) ? txtRegex.Text : string.Empty;
            }

            connection.Web.ShowFavicon = chkShowFavicon.Active;
            connection.Web.ShowUrl = chkShowUrl.Active;
            connection.Web.ForceHttps = chkForceHttps.Active;
            connection.Web.ShowToolbar = chkShowToolbar.Active;
            connection.Web.PrivateSession = chkEnablePrivateMode.Active;

            connection.Web.AutomaticRefresh = chkAutoRefresh.Active;
            // Example: ticked with 15 saves 15; unticked saves 0 whatever the spin button shows.
            connection.Web.AutomaticRefreshTime = chkAutoRefresh.Active ? sbAutoRefreshTime.ValueAsInt : 0;
            connection.Web.DelayedRefreshTime = chkRefreshAfterDelay.Active ? sbRefreshOnceDelay.ValueAsInt : 0;
            
            connection.MetaInformation.OTPRecoveryCodes = otpRecoveryCodes;
            
            // With no active entry, the stored tab mode is kept.
            if (cbTabsVisible.GetActiveIter(out var tabsIter))
            {
                connection.Web.TabPageMode = (WebTabPageMode)cbTabsVisible.Model.GetValue(tabsIter, COMBOBOX_COLUMN_VALUE);
            }

            if (cbAuthMode.GetActiveIter(out var authModeIter))
            {
                connection.Web.AuthenticationMode = (WebBrowserAuthenticationMode)cbAuthMode.Model.GetValue(authModeIter, COMBOBOX_COLUMN_VALUE);
            }

            // The first page that fails ends the save with false. Fields written above and pages
            // saved earlier stay changed on the connection.
            foreach (var child in nbAuthModeDetails.Children)
            {
                var settingPage = child as ISettingPage;
                if (settingPage != null && settingPage.Save() == false)
                    return false;
            }

            // The URL is extracted and its variables expanded for this connection before
            // validation. A bad URL returns false after all fields have already been written.
            var extractedUrl = WebBrowserManager.ExtractUrl(txtUrl.Text);
            return ValidationHelper.IsValidWebUrlWithMessage(VariableManager.FormatAddhoc(extractedUrl, true, connection));
        }
        
        /// <summary>
        /// Forwards the mode to the settings page and shows the control-ID page only in
        /// AuthenticationDialog mode.
        /// </summary>
        private void OnAuthenticationModeChanged(object sender, EventArgs args)
        {
            if (!cbAuthMode.GetActiveIter(out var iter))
                return;
                
            var mode = (WebBrowserAuthenticationMode)cbAuthMode.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE);
            authSettings.OnAuthenticationModeChanged(mode);
                
            authControl.Visible = (mode == WebBrowserAuthenticationMode.AuthenticationDialog);
        }

        private void OnAutomaticRefresh(object sender, EventArgs args)
        {
            sbAutoRefreshTime.Sensitive = chkAutoRefresh.Active;
        }
        
        /// <summary>
        /// Fetches the favicon for the typed URL. If one is found, it is offered as the new
        /// connection image through OptionChangeManager, and this view does not store it.
        /// </summary>
        private void OnFavIcon(object sender, EventArgs args)
        {
            if (connection == null || string.IsNullOrEmpty(txtUrl.Text))
                return;
            
            var bmpFavIcon = ImageManager.GetFavicon(txtUrl.Text);
            
            if (bmpFavIcon != null)
            {
                OptionChangeManager.SignalChanges(this, nameof(Connection.ConnectionImage), bmpFavIcon);
            }
        }

        private void OnEquivalentURLs(object sender, EventArgs args)
        {
            // The window gets an array copy of the current items. The connection's list is
            // replaced only on OK, and the window is destroyed either way.
            var window = new EquivalentUrlsWindow(connection.Web.EquivalentUrlItemsList.ToArray(), false);

            if (window.Run() == (int)ResponseType.Ok)
            {
                connection.Web.EquivalentUrlItems = window.EquivalentUrlItems; 
            }
            window.Destroy();
        }

        private void OnNavigate(object sender, EventArgs args)
        {
            WebBrowserService.OpenBrowser(txtUrl.Text);
        }

        private void OnPasswordGenerator(object sender, EventArgs args)
        {
            var newPw = UIManager.ShowPasswordGenerator(true);
            // An empty result, as from a cancelled generator, keeps the current password.
            txtPassword.Password = string.IsNullOrEmpty(newPw) ? txtPassword.Password : newPw;
        }

        private void OnRefreshOnce(object sender, EventArgs args)
        {
            sbRefreshOnceDelay.Sensitive = chkRefreshAfterDelay.Active;
        }

        private void OnSecurityQuestions(object sender, EventArgs args)
        {
            // The window receives the connection itself, and its result is not checked here.
            var window = new WebDataEntrySecurityQuestionsWindow(connection, false);
            window.Run();
            window.Destroy();
        }

        private void OnDWLChange(object sender, EventArgs args)
        {
            // The compare-type label and combo follow the check box. Without an active compare
            // type, the regex widgets' visibility is left unchanged.
            lblCompareType.Visible = cbCompareType.Visible = chkEnableDWL.Active;

            if (!cbCompareType.GetActiveIter(out var iter))
                return;

            var compareType = (BrowserExtensionLinkerCompareType) storeCompareType.GetValue(iter, COMBOBOX_COLUMN_VALUE);
            // The regex field shows only for the RegularExpression and FormsRegularExpression
            // compare types, the same two cases in which Save keeps its text.
            lblRegex.Visible = txtRegex.Visible = chkEnableDWL.Active && (compareType == BrowserExtensionLinkerCompareType.RegularExpression || compareType == BrowserExtensionLinkerCompareType.FormsRegularExpression);
        }

        private void OnUrlChanged(object sender, EventArgs args)
        {
            // The constructor sets txtUrl.Text before authControl exists. If the change signal is
            // already connected, this handler runs then with authControl still null.
            if (authControl == null)
                return;

            authControl.Url = txtUrl.Text;
        }
    }
}
