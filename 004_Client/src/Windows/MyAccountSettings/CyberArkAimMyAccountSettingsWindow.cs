using Client.Helpers;
using Client.Tools;
using Client.Windows.Select;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

namespace Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the CyberArk AIM application ID, certificate mode and certificate thumbprint.
    /// </summary>
    public class CyberArkAimMyAccountSettingsWindow : BaseModalDialog
    {
        private const int COMBO_BOX_NAME = 0;
        private const int COMBO_BOX_VALUE = 1;

        [Builder.Object] private readonly Entry txtApplicationId;
        [Builder.Object] private readonly ComboBox cbCertificateMode;
        [Builder.Object] private readonly ListStore storeCertificateMode;
        [Builder.Object] private readonly Entry txtThumbprint;
        [Builder.Object] private readonly SizeGroup sgManual;

        public CyberArkAimMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private CyberArkAimMyAccountSettingsWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.txtApplicationId.Text = DataSourceManager.UserSettings.CyberArkAimApplicationID;

            // Selects the row matching the stored mode, so OnOk can read the mode back from the
            // active iter.
            EnumHelper.PopulateLocalized<CyberArkAimCertificateMode>(this.cbCertificateMode, mode => mode == DataSourceManager.UserSettings.CyberArkAimCertificateMode);

            this.txtThumbprint.Text = DataSourceManager.UserSettings.CyberArkAimCertificateThumbprint;
        }

        /// <summary>
        /// The selector is destroyed in every case. The thumbprint is replaced only when the user
        /// confirms with Ok.
        /// </summary>
        private void OnBrowse(object sender, System.EventArgs args)
        {
            var dialog = new SelectCertificateThumbprintWindow();

            try
            {
                if (dialog.Run() != (int)ResponseType.Ok)
                {
                    return;
                }

                this.txtThumbprint.Text = dialog.Thumbprint;
            }
            finally
            {
                dialog.Destroy();
            }
        }

        private void OnClear(object sender, System.EventArgs args)
        {
            // This assumes the None value equals its row index in the combo store.
            this.cbCertificateMode.Active = (int)CyberArkAimCertificateMode.None;
            this.txtApplicationId.Text = string.Empty;
            this.txtThumbprint.Text = string.Empty;
        }

        private void OnOk(object sender, System.EventArgs args)
        {
            // With no mode selected, Ok does nothing and the dialog stays open.
            if (!this.cbCertificateMode.GetActiveIter(out TreeIter iter))
            {
                return;
            }

            var mode = (CyberArkAimCertificateMode)this.storeCertificateMode.GetValue(iter, COMBO_BOX_VALUE);

            // && binds tighter than ||, so this triggers when an application ID is entered, or
            // when Manual mode has a thumbprint.
            if (!string.IsNullOrEmpty(this.txtApplicationId.Text) ||
                !string.IsNullOrEmpty(this.txtThumbprint.Text) &&
                    mode == CyberArkAimCertificateMode.Manual)
            {
                if (string.IsNullOrEmpty(this.txtApplicationId.Text))
                {
                    UIManager.ShowValidationMessage(MsgResources.TheApplicationIDIsRequired);
                    return;
                }

                if (string.IsNullOrEmpty(this.txtThumbprint.Text) &&
                    mode == CyberArkAimCertificateMode.Manual)
                {
                    UIManager.ShowValidationMessage(MsgResources.CyberArkAimTheCertificateIsRequired);
                    return;
                }
            }

            DataSourceManager.UserSettings.CyberArkAimApplicationID = this.txtApplicationId.Text;
            DataSourceManager.UserSettings.CyberArkAimCertificateMode = mode;
            // A thumbprint is kept only in Manual mode. Any other mode stores an empty string,
            // even if the field has text.
            DataSourceManager.UserSettings.CyberArkAimCertificateThumbprint = mode == CyberArkAimCertificateMode.Manual ? this.txtThumbprint.Text : string.Empty;
            DataSourceManager.SaveUserSettings();

            this.Respond(ResponseType.Ok);
            this.Hide();
        }
    }
}
