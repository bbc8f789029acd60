/*
 * Edits the DPS username in DataSourceManager.UserSettings. The constructor loads it, treating
 * null as empty. OnClear empties the entry, and OnOk saves whatever text is present, persists it
 * and closes with an Ok response.
 */
using Client.Helpers;
using Client.Tools;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;

namespace Client.Windows.MyAccountSettings
{
    public class DPSMyAccountSettingsWindow : BaseModalDialog
    {
        [Gtk.Builder.Object] private readonly Gtk.Entry txtUsername;

        public DPSMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private DPSMyAccountSettingsWindow(Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.txtUsername.Text = DataSourceManager.UserSettings.DPSUsername ?? string.Empty;
        }

        private void OnClear(object sender, EventArgs args)
        {
            // Only the entry changes. The stored username is replaced when OnOk runs.
            this.txtUsername.Text = string.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            if (!string.IsNullOrEmpty(this.txtUsername.Text))
            {
                if (string.IsNullOrEmpty(this.txtUsername.Text))
                {
                    UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired);
                    return;
                }
            }

            // An empty entry is saved as is, which clears the stored username.
            DataSourceManager.UserSettings.DPSUsername = this.txtUsername.Text;
            DataSourceManager.SaveUserSettings();

            this.Respond(Gtk.ResponseType.Ok);
            this.Hide();
        }
    }
}
