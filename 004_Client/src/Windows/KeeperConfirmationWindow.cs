/*
 * Waits for a Keeper authentication step to finish and closes itself when it does, optionally
 * letting the user type a code. Each public constructor takes a different channel kind and stores
 * it in its own field. It then starts a background worker that polls KeeperManager until the flag
 * for that channel turns true. When that happens the dialog answers and hides on the GTK thread.
 * Hiding the dialog another way cancels and disposes the worker.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Gtk;
using KeeperSecurity.Authentication;

namespace Client.Windows
{
    public class KeeperConfirmationWindow : BaseModalDialog
    {
        #region Builder Controls

        [Builder.Object] private readonly Image imgTitle;
        [Builder.Object] private readonly Entry txtCode;
        [Builder.Object] private readonly Label lblCode;
        [Builder.Object] private readonly Label lblInvalidCode;
        [Builder.Object] private readonly Button butOk;
#pragma warning restore 169, 649

        #endregion
        
        /// <summary>
        /// Each constructor sets only one of these three channel fields and leaves the other two
        /// null. The polling loop and SetControlStates both depend on which field is non-null.
        /// </summary>
        private readonly IDataKeyChannelInfo dataKeyChannel;
        private readonly IDeviceApprovalChannelInfo deviceApprovalChannel;
        /// <summary>
        /// Never set by the data-key constructor, so it stays false for that channel.
        /// </summary>
        private readonly bool invalidCode;
        private readonly ITwoFactorChannelInfo twoFactorChannel;

        private BackgroundWorker worker;

        public KeeperConfirmationWindow(IDataKeyChannelInfo channel) : this(channel, BuilderHelper.CreateBuilder())
        {
        }

        public KeeperConfirmationWindow(IDeviceApprovalChannelInfo channel, bool invalidCode = false) : this(channel, invalidCode,
            BuilderHelper.CreateBuilder())
        {
        }

        public KeeperConfirmationWindow(ITwoFactorChannelInfo channel, bool invalidCode = false) : this(channel, invalidCode,
            BuilderHelper.CreateBuilder())
        {
        }

        private KeeperConfirmationWindow(IDataKeyChannelInfo channel, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);

            this.imgTitle.Pixbuf = ImageResources.GetSvgLargeImage(SvgNames.RDM, ImagePaletteType.Color, null).ToPixbuf();

            this.dataKeyChannel = channel;

            this.InitializeWorker();
            this.SetControlStates();
        }

        private KeeperConfirmationWindow(IDeviceApprovalChannelInfo channel, bool invalidCode, Builder builder) : base(
            builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);

            this.imgTitle.Pixbuf = ImageResources.GetSvgLargeImage(SvgNames.RDM, ImagePaletteType.Color, null).ToPixbuf();

            this.deviceApprovalChannel = channel;
            this.invalidCode = invalidCode;

            this.InitializeWorker();
            this.SetControlStates();
        }

        private KeeperConfirmationWindow(ITwoFactorChannelInfo channel, bool invalidCode, Builder builder) : base(
            builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);

            this.imgTitle.Pixbuf = ImageResources.GetSvgLargeImage(SvgNames.RDM, ImagePaletteType.Color, null).ToPixbuf();

            this.twoFactorChannel = channel;
            this.invalidCode = invalidCode;

            this.InitializeWorker();
            this.SetControlStates();
        }

        /// <summary>
        /// The typed code, read by the caller after an OK response.
        /// </summary>
        public string PushCode => this.txtCode.Text;

        /// <summary>
        /// Cancellation only sets a flag, and the loop sees it at its next check, within about 350
        /// ms. A worker stopped this way returns without calling Respond.
        /// </summary>
        private void OnHide(object sender, EventArgs args)
        {
            if (this.worker == null)
            {
                return;
            }

            this.worker.CancelAsync();
            this.worker.DoWork -= Worker_OnDoWork;
            this.worker.Dispose();
        }

        private void InitializeWorker()
        {
            this.worker = new BackgroundWorker {WorkerSupportsCancellation = true};
            this.worker.DoWork += Worker_OnDoWork;
            this.worker.RunWorkerAsync();
        }

        private void SetControlStates()
        {
            // The code label, the code entry and the OK button are active only for an OTP device
            // approval or an app-code two-factor channel. For any other channel, including a data
            // key, the dialog only waits.
            this.lblCode.Sensitive = this.deviceApprovalChannel is IDeviceApprovalOtpInfo ||
                                     this.twoFactorChannel is ITwoFactorAppCodeInfo;
            this.txtCode.Sensitive = this.deviceApprovalChannel is IDeviceApprovalOtpInfo ||
                                     this.twoFactorChannel is ITwoFactorAppCodeInfo;
            this.butOk.Visible = this.deviceApprovalChannel is IDeviceApprovalOtpInfo ||
                                 this.twoFactorChannel is ITwoFactorAppCodeInfo;
            this.lblInvalidCode.Visible = this.invalidCode;
        }

        private void Worker_OnDoWork(object sender, DoWorkEventArgs e)
        {
            // Because && binds tighter than ||, the loop keeps going while the flag for whichever
            // channel was given is still false. Since only one channel field is set, only one
            // clause can ever be true.
            while (this.deviceApprovalChannel != null && !KeeperManager.DeviceApprovalDone ||
                   this.twoFactorChannel != null && !KeeperManager.TwoFactorDone ||
                   this.dataKeyChannel != null && !KeeperManager.DataKeyReceived)
            {
                if (this.worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // Polls about three times a second, so completion is noticed up to 350 ms after
                // the flag flips.
                Thread.Sleep(350);
            }

            // Completion is reported as Reject, which callers must tell apart from OK with a typed
            // code; Respond and Hide run on the GTK thread.
            ThreadManager.Invoke(() =>
            {
                this.Respond(ResponseType.Reject);
                this.Hide();
            });
        }
    }
}
