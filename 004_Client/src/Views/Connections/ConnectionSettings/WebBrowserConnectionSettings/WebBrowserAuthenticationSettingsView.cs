/*
 * A page of auto-fill and basic-authentication options for a web connection, inserted as a
 * notebook page by the web browser settings view. The constructor copies connection.Web values
 * into check boxes and a spin button, and Save copies them back. The parent view calls
 * OnAuthenticationModeChanged when the mode combo changes, to switch which options are shown.
 * OnAutoFillDelay keeps the delay spin button enabled only while its check box is ticked.
 */
using System;
using Client.Helpers;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;

namespace Client.Views.Connections.ConnectionSettings.WebBrowserConnectionSettings
{
    /// <summary>
    /// Implementing ISettingPage lets the parent's Save loop find this page among its notebook
    /// children and call Save on it.
    /// </summary>
    public class WebBrowserAuthenticationSettingsView : Box, ISettingPage
    {
        private readonly Connection connection;

#pragma warning disable 0649
        [Builder.Object] private readonly CheckButton chkAutofillDelay;
        [Builder.Object] private readonly CheckButton chkAutoFillLogin;
        [Builder.Object] private readonly CheckButton chkAutoSubmit;
        [Builder.Object] private readonly CheckButton chkUrlEncodeBasicAuthentication;
        [Builder.Object] private readonly SpinButton sbAutoFillDelay;
        [Builder.Object] private readonly Box boxAutoFillDelay;
        [Builder.Object] private readonly global::Gtk.CheckButton chkOnlySendPasswordInHtmlPasswordField;
        [Builder.Object] private readonly CheckButton chkSkipCredentialConfirmationWhenUsingBasicAuth;
#pragma warning restore 0649

        public WebBrowserAuthenticationSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }
        
        private WebBrowserAuthenticationSettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.connection = connection;

            chkAutoFillLogin.Active = connection.Web.AutoFillLogin;
            chkAutofillDelay.Active = connection.Web.EnableAutoFillDelay;
            // The same rule as OnAutoFillDelay, applied once at load because the toggle handler
            // has not run yet.
            sbAutoFillDelay.Sensitive = chkAutofillDelay.Active;
            sbAutoFillDelay.Value = connection.Web.AutoFillDelay;
            chkAutoSubmit.Active = connection.Web.AutoSubmit;
            chkUrlEncodeBasicAuthentication.Active = connection.Web.UrlEncodeBasicAuthentication;
            chkOnlySendPasswordInHtmlPasswordField.Active = connection.Web.OnlySendPasswordInPasswordField;
            chkSkipCredentialConfirmationWhenUsingBasicAuth.Active = connection.Web.SkipCredentialConfirmationWhenUsingBasicAuth;
        }

        public void OnAuthenticationModeChanged(WebBrowserAuthenticationMode newMode)
        {
            // Any other mode, such as Custom, leaves both widgets as they were.
            switch (newMode)
            {
                case WebBrowserAuthenticationMode.AuthenticationDialog:
                    chkUrlEncodeBasicAuthentication.Visible = false;
                    boxAutoFillDelay.Visible = true;
                    break;

                case WebBrowserAuthenticationMode.BasicAuthentication:
                    chkUrlEncodeBasicAuthentication.Visible = true;
                    boxAutoFillDelay.Visible = false;
                    break;
            }
        }

        public bool Save()
        {
            connection.Web.AutoFillLogin = chkAutoFillLogin.Active;
            connection.Web.EnableAutoFillDelay = chkAutofillDelay.Active;
            // The delay is saved even when its check box is off, so the value survives turning the
            // option off and on again.
            connection.Web.AutoFillDelay = sbAutoFillDelay.ValueAsInt;
            connection.Web.AutoSubmit = chkAutoSubmit.Active;
            connection.Web.UrlEncodeBasicAuthentication = chkUrlEncodeBasicAuthentication.Active;
            connection.Web.OnlySendPasswordInPasswordField = chkOnlySendPasswordInHtmlPasswordField.Active;
            connection.Web.SkipCredentialConfirmationWhenUsingBasicAuth = chkSkipCredentialConfirmationWhenUsingBasicAuth.Active;
            // Always succeeds, so this page never stops the parent's save loop.
            return true;
        }

        private void OnAutoFillDelay(object sender, EventArgs args)
        {
            sbAutoFillDelay.Sensitive = chkAutofillDelay.Active;
        }
    }
}
