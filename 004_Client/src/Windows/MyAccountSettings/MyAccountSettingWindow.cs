/*
 * Hosts a BaseMyAccountSettingsView, chosen by MyAccountSettingsType, inside boxCredentials,
 * together with a header, a title and a save location combo. InitializeFrame creates the view and
 * fills the combo. LoadFrameInControls loads the view's data and inserts it. SetControlStates
 * shows or hides OK, Clear and the settings grid from the view's Support flags, and runs again
 * whenever the view raises ControlStatesChanged. OnOk lets the view validate and save to the
 * chosen location, then persists user settings when the view allows it. Types other than
 * OnePassword create no view.
 */
using Client.Helpers;
using Client.ValidationRules;
using Client.Views.MyAccountSettings;
using Client.Views.MyAccountSettings.Credentials;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gdk;
using Gtk;
using System;

namespace Client.Windows.MyAccountSettings
{
    public class MyAccountSettingWindow : BaseModalDialog
    {
        private const int COMBOBOX_COLUMN_VALUE = 1;

        [Builder.Object] private readonly Box boxCredentials;
        [Builder.Object] private readonly Grid gridSettings;
        [Builder.Object] private readonly Image imgHeader;
        [Builder.Object] private readonly Label lblTitle;
        [Builder.Object] private readonly Label lblSaveLocation;
        [Builder.Object] private readonly Button butOk;
        [Builder.Object] private readonly Button butClear;
        [Builder.Object] private readonly ComboBox cbMASSaveLocation;
        [Builder.Object] private readonly ListStore storeMASSaveLocation;

        private BaseMyAccountSettingsView myAccountSettingsView;

        public MyAccountSettingWindow(MyAccountSettingsType type) : this(type, BuilderHelper.CreateBuilder())
        {
        }

        private MyAccountSettingWindow(MyAccountSettingsType type, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // The order matters. LoadFrameInControls needs the view created here, and the save
            // location it passes comes from the combo that InitializeFrame populates.
            this.InitializeFrame(type);
            this.LoadFrameInControls();

            // SetControlStates, like OnClear and OnOk, checks myAccountSettingsView for null.
            this.SetControlStates();
        }

        /// <summary>
        /// Falls back to User when no combo row is active.
        /// </summary>
        private MyAccountSettingsSaveLocation SaveLocation =>
            this.cbMASSaveLocation.GetActiveIter(out TreeIter iter)
                ? (MyAccountSettingsSaveLocation)this.storeMASSaveLocation.GetValue(iter, COMBOBOX_COLUMN_VALUE)
                : MyAccountSettingsSaveLocation.User;

        /// <summary>
        /// Dereferences the view directly, so it may be called only for a type that InitializeFrame
        /// builds a view for. Otherwise it throws a NullReferenceException.
        /// </summary>
        public void SetCredentialsConnection(CredentialsConnection credentialsConnection)
        {
            this.myAccountSettingsView.CredentialsConnection = credentialsConnection;
        }

        private void OnClear(object sender, EventArgs args)
        {
            this.myAccountSettingsView?.ClearCredentials();
        }

        private void OnOk(object sender, EventArgs args)
        {
            if (this.myAccountSettingsView is { } && !this.myAccountSettingsView.CanSaveFromControls())
            {
                return;
            }

            this.myAccountSettingsView?.SaveDataFromControls(this.SaveLocation);

            // With no view, ?? true makes this save the user settings. A view whose
            // SupportSaveInDatabase is false skips this step.
            if (this.myAccountSettingsView?.SupportSaveInDatabase ?? true)
            {
                DataSourceManager.SaveUserSettings();
            }

            this.Respond(ResponseType.Ok);
            this.Hide();
        }

        private void FrameStatesChanged(object sender, EventArgs e)
        {
            this.SetControlStates();
        }

        private void InitializeFrame(MyAccountSettingsType type)
        {
            if (type == MyAccountSettingsType.OnePassword)
            {
                this.imgHeader.Pixbuf = ImageResources.GetSvgLargeImage(SvgNames.OnePassword, ImagePaletteType.Light);
                this.lblTitle.Text = UIResources.gbOnePasswordMyAccountSettings;

                this.myAccountSettingsView = new OnePasswordMyAccountSettingsView();
                // The User entry's label is replaced to show the global save location, e.g. "User
                // (X)" where X is GlobalSaveLocation. The stored OnePasswordSaveLocation picks the
                // initial row.
                EnumHelper.PopulateLocalized<MyAccountSettingsSaveLocation>(this.cbMASSaveLocation, value => value == DataSourceManager.UserSettings.OnePasswordSaveLocation, null, new()
                {
                    { MyAccountSettingsSaveLocation.User, $"{MyAccountSettingsSaveLocation.User} ({DataSourceManager.UserSettings.GlobalSaveLocation})" },
                });
            }
        }

        private void LoadFrameInControls()
        {
            if (this.myAccountSettingsView is null)
            {
                return;
            }

            // The handler is subscribed before loading, so any ControlStatesChanged raised by
            // LoadDataInControls already re-runs SetControlStates.
            this.myAccountSettingsView.ControlStatesChanged += this.FrameStatesChanged;

            this.myAccountSettingsView.LoadDataInControls(this.SaveLocation);

            this.boxCredentials.Add(this.myAccountSettingsView);
        }

        private void SetControlStates()
        {
            if (this.myAccountSettingsView is null)
            {
                return;
            }

            this.butOk.Visible = this.myAccountSettingsView.SupportConfirm;
            this.butClear.Visible = this.myAccountSettingsView.SupportClear;
            // gridSettings is shown only when the view can save in the database, which is the same
            // condition OnOk checks before SaveUserSettings.
            this.gridSettings.Visible = this.myAccountSettingsView.SupportSaveInDatabase;
        }
    }
}
