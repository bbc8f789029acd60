/*
 * Edits the AzureKeyVault client ID and client secret kept in DataSourceManager.UserSettings. The
 * constructor copies the stored values into the entries, and OnOk writes both back and persists
 * them with SaveUserSettings.
 */
using Client.Helpers;
using Client.Tools;
using Client.Views.Controls;
using Gtk;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client.Windows.MyAccountSettings
{
    public class AzureKeyVaultMyAccountSettingsWindow : BaseModalDialog
    {
        [Builder.Object] private readonly Entry txtClientId;
        [Builder.Object] private readonly Button butOk;

        private readonly PasswordEntry txtClientSecret;

        public AzureKeyVaultMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private AzureKeyVaultMyAccountSettingsWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            // Autoconnect fills the [Builder.Object] fields and connects builder signals to this
            // instance's handlers, so it must run before txtClientId is read below.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butVisibility"));
            this.txtClientSecret = new PasswordEntry(builder.GetRawOwnedObject("txtClientSecret"), builder.GetObject("butVisibility") as Button);

            this.txtClientId.Text = DataSourceManager.UserSettings.AzureKeyVaultClientID;
            this.txtClientSecret.Password = DataSourceManager.UserSettings.AzureKeyVaultClientSecret;
        }

        /// <summary>
        /// Stores both values without validation, so empty entries overwrite the saved ID and
        /// secret.
        /// </summary>
        private void OnOk(object sender, System.EventArgs args)
        {
            DataSourceManager.UserSettings.AzureKeyVaultClientID = this.txtClientId.Text;
            DataSourceManager.UserSettings.AzureKeyVaultClientSecret = this.txtClientSecret.Password;

            DataSourceManager.SaveUserSettings();
        }
    }
}
