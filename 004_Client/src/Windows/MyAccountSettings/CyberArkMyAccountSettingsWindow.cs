/*
 * Edits the CyberArk username and password, the option to append an RSASecurID code to the
 * password, and the credential connection that supplies that code. The constructor loads the
 * values from DataSourceService.UserSettings and lists matching credential connections in
 * storeRSASecurID, where column 1 holds the Connection object. RSASecurIDConnection reads the
 * selected one back. OnOk validates, writes every value, persists them and responds Ok. OnClear
 * resets the controls, and OnAppendRSASecurIDToggle enables the connection combo only while the
 * append option is checked.
 */
using Client.Helpers;
using Client.Tools;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using System;
using System.Linq;

namespace Client.Windows.MyAccountSettings
{
    public class CyberArkMyAccountSettingsWindow : BaseModalDialog
    {
        private const int COMBOBOX_COLUMN_NAME = 0;
        private const int COMBOBOX_COLUMN_VALUE = 1;

        [Builder.Object] private readonly Entry txtUsername;
        [Builder.Object] private readonly CheckButton chkAppendRSACodeToPassword;
        [Builder.Object] private readonly ComboBox cbRSASecurID;
        [Builder.Object] private readonly ListStore storeRSASecurID;

        private readonly PasswordEntry txtPassword;

        public CyberArkMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private CyberArkMyAccountSettingsWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordVisibility"));
            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), builder.GetObject("butPasswordVisibility") as Button);

            // Attaches a strength indicator, built from the txtPasswordStrength widget, to
            // txtPassword.
            new PasswordStrengthEntry(builder.GetRawOwnedObject("txtPasswordStrength"), this.txtPassword);

            this.txtUsername.Text = DataSourceService.UserSettings.CyberArkUsername;
            this.txtPassword.Password = DataSourceService.UserSettings.CyberArkPassword;
            this.chkAppendRSACodeToPassword.Active = DataSourceService.UserSettings.CyberArkAppendRSASecurIDCodeToPassword;

            // Only Credential connections whose credential type is GenericRsa are offered.
            var connections = ConnectionManager.Connections.Where(conn => conn.ConnectionType == ConnectionType.Credential && conn.Credentials.CredentialType == CredentialResolverConnectionType.GenericRsa);

            foreach (var conn in connections)
            {
                var iter = this.storeRSASecurID.AppendValues(conn.Name, conn);

                // The saved ID is stored as a string, so each connection's ID is compared in
                // string form. When none matches, no row becomes active.
                if (conn.ID.ToString() == DataSourceService.UserSettings.CyberArkRSASecurIDConnectionID)
                {
                    this.cbRSASecurID.SetActiveIter(iter);
                }
            }
        }

        private Connection RSASecurIDConnection
        {
            get
            {
                // Null when no row is active, for example after OnClear sets Active to -1 or when
                // the saved ID matched nothing.
                return this.cbRSASecurID.GetActiveIter(out TreeIter iter)
                    ? this.storeRSASecurID.GetValue(iter, COMBOBOX_COLUMN_VALUE) as Connection
                    : null;
            }
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Validation runs when a username or password is entered, or when appending is checked
            // without a selected connection. If all fields are empty and appending is unchecked,
            // the cleared values are saved. Example: a username with an empty password gives
            // ThePasswordIsRequired and keeps the dialog open.
            if (!string.IsNullOrEmpty(this.txtUsername.Text) ||
                !string.IsNullOrEmpty(this.txtPassword.Password) ||
                    this.chkAppendRSACodeToPassword.Active && this.RSASecurIDConnection is null)
            {
                if (string.IsNullOrEmpty(this.txtUsername.Text))
                {
                    UIService.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
                    return;
                }

                if (string.IsNullOrEmpty(this.txtPassword.Password))
                {
                    UIService.ShowValidationMessage(MsgResources.ThePasswordIsRequired);
                    return;
                }

                if (this.chkAppendRSACodeToPassword.Active && this.RSASecurIDConnection is null)
                {
                    UIService.ShowValidationMessage(MsgResources.TheRSASecurIDCredentialIsRequired);
                    return;
                }
            }

            DataSourceService.UserSettings.CyberArkUsername = this.txtUsername.Text;
            DataSourceService.UserSettings.CyberArkPassword = this.txtPassword.Password;
            DataSourceService.UserSettings.CyberArkAppendRSASecurIDCodeToPassword = this.chkAppendRSACodeToPassword.Active;

            // The connection ID is kept only while appending is checked. Unchecking stores an
            // empty string.
            if (this.chkAppendRSACodeToPassword.Active)
            {
                DataSourceService.UserSettings.CyberArkRSASecurIDConnectionID = this.RSASecurIDConnection?.ID.ToString() ?? string.Empty;
            }
            else
            {
                DataSourceService.UserSettings.CyberArkRSASecurIDConnectionID = string.Empty;
            }


            DataSourceService.SaveUserSettings();

            this.Respond(ResponseType.Ok);
        }

        private void OnClear(object sender, EventArgs args)
        {
            this.txtUsername.Text = string.Empty;
            this.txtPassword.Password = string.Empty;
            this.chkAppendRSACodeToPassword.Active = false;
            // -1 leaves the combo with no active row, so RSASecurIDConnection returns null.
            this.cbRSASecurID.Active = -1;
        }

        private void OnAppendRSASecurIDToggle(object sender, EventArgs args)
        {
            this.cbRSASecurID.Sensitive = this.chkAppendRSACodeToPassword.Active;
        }
    }
}
