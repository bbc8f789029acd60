/*
 * Edits the Dashlane username, password and device ID held in DataSourceManager.UserSettings, with
 * the device ID stored in DashlaneUki. Both secrets use PasswordEntry controls, each paired with
 * its own show/hide button. OnButGenerateDeviceID fills the device ID from the entered
 * credentials, and OnButOk saves all three without validation, persists them and closes with an Ok
 * response.
 */
using Client.Helpers;
using Client.Tools;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    public class DashlaneMyAccountSettingsWindow : BaseModalDialog
    {
        [Builder.Object] private readonly Button butOk;
        [Builder.Object] private readonly Entry txtUsername;

        private readonly PasswordEntry txtPassword;
        private readonly PasswordEntry txtDeviceID;

        public DashlaneMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private DashlaneMyAccountSettingsWindow(Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butDeviceIDShowHide"));
            this.txtDeviceID = new PasswordEntry(builder.GetRawOwnedObject("txtDeviceID"), builder.GetObject("butDeviceIDShowHide") as Button);

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordShowHide"));
            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), builder.GetObject("butPasswordShowHide") as Button);

            this.txtUsername.Text = DataSourceManager.UserSettings.DashlaneUsername;
            this.txtPassword.Password = DataSourceManager.UserSettings.DashlanePassword;
            this.txtDeviceID.Password = DataSourceManager.UserSettings.DashlaneUki;
        }

        private void OnButOk(object sender, System.EventArgs args)
        {
            // Empty entries are written too, replacing the stored values.
            DataSourceManager.UserSettings.DashlaneUsername = this.txtUsername.Text;
            DataSourceManager.UserSettings.DashlanePassword = this.txtPassword.Password;
            DataSourceManager.UserSettings.DashlaneUki = this.txtDeviceID.Password;
            DataSourceManager.SaveUserSettings();
            this.Respond(ResponseType.Ok);
            this.Hide();
        }

        private void OnButGenerateDeviceID(object sender, System.EventArgs args)
        {
            // DashlaneHelper.GetDeviceID derives the ID from the username and password currently
            // typed, not the saved ones, so those fields need their values first. The result is
            // stored only once OnButOk runs.
            this.txtDeviceID.Password = DashlaneHelper.GetDeviceID(this.txtUsername.Text, this.txtPassword.Password);
        }
    }
}
