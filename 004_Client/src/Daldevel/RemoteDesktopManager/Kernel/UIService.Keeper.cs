/*
 * Wraps the Keeper sign-in windows so that the sign-in code gets plain results. Each method builds
 * its window inside ThreadManager.InvokeAndReturn, runs it modally, and copies the user's choices
 * out before the window is destroyed. ToDialogResult maps each GTK response to a Windows Forms
 * DialogResult. The single sign-on prompt is built inline as a GTK Dialog instead of a dedicated
 * window.
 */
namespace Daldevel.RemoteDesktopManager.Kernel
{
    using System.Windows.Forms;
    using global::Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using KeeperSecurity.Authentication;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The prompts of the Keeper sign-in. A window's OK answers OK, its push request or a wait
    /// that ended because the step was done answers Retry, anything else Cancel.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Asks which channel approves this device.
        /// </summary>
        public static (DialogResult, IDeviceApprovalChannelInfo) ShowWaitingForKeeperDeviceApprovalChannelInfo(IDeviceApprovalChannelInfo[] channels)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var window = new KeeperDeviceApprovalWindow(channels);
                try
                {
                    // Run is evaluated before ChannelInfo, so the channel returned is the one the
                    // user left selected. It is returned whatever the answer, so callers must
                    // check the DialogResult first.
                    return (ToDialogResult(window.Run()), window.ChannelInfo);
                }
                finally
                {
                    // Destroy sits in finally, so the window is closed even when Run or a property
                    // read throws.
                    window.Destroy();
                }
            });
        }

        /// <summary>
        /// Asks which channel shares the data key with this device.
        /// </summary>
        public static (DialogResult, IDataKeyChannelInfo) ShowWaitingForKeeperDataKeyChannelInfo(IDataKeyChannelInfo[] channels)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var window = new KeeperDataKeyWindow(channels);
                try
                {
                    return (ToDialogResult(window.Run()), window.ChannelInfo);
                }
                finally
                {
                    window.Destroy();
                }
            });
        }

        /// <summary>
        /// Asks for the second factor: a code (OK) or a push request (Retry), on the channel and
        /// for the remember duration chosen.
        /// </summary>
        public static IKeeperTwoFactorResult ShowWaitingForKeeperTwoFactor(bool invalidCode, ITwoFactorChannelInfo[] channels)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var window = new KeeperTwoFactorWindow(channels, invalidCode);
                try
                {
                    return (IKeeperTwoFactorResult)new KeeperTwoFactorResult
                    {
                        // Run comes first in the initializer, so ChannelInfo, Duration, PushAction
                        // and Code are all read after the user has answered.
                        DialogResult = ToDialogResult(window.Run()),
                        ChannelInfo = window.ChannelInfo,
                        Duration = window.Duration,
                        PushAction = window.PushAction,
                        Code = window.Code,
                    };
                }
                finally
                {
                    window.Destroy();
                }
            });
        }

        /// <summary>
        /// Waits until the step of the one channel given is done elsewhere (Retry), or for the code
        /// the user types (OK).
        /// </summary>
        public static (DialogResult, string) ShowWaitingForKeeperCodeOrPush(bool dataKey, bool invalidCode, IDataKeyChannelInfo dataKeyChannel, IDeviceApprovalChannelInfo deviceApprovalChannel, ITwoFactorChannelInfo twoFactorChannel)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                // Channels are checked in order: data key, then device approval, then two-factor.
                // If both dataKeyChannel and twoFactorChannel are given, the data key window
                // opens. invalidCode is passed only to the device approval and two-factor windows.
                var window = dataKeyChannel != null ? new KeeperConfirmationWindow(dataKeyChannel)
                    : deviceApprovalChannel != null ? new KeeperConfirmationWindow(deviceApprovalChannel, invalidCode)
                    : new KeeperConfirmationWindow(twoFactorChannel, invalidCode);
                try
                {
                    // PushCode holds the code the user typed; it is returned alongside the result
                    // whatever the answer.
                    return (ToDialogResult(window.Run()), window.PushCode);
                }
                finally
                {
                    window.Destroy();
                }
            });
        }

        /// <summary>
        /// Shows the single sign-on page's address and takes the token the page gives.
        /// </summary>
        public static (DialogResult, string) ShowKeeperSSOLogin(string url)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(UIResources.gbKeeperSingleSignOn, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                // Visibility false masks the token as it is typed. ActivatesDefault makes Enter
                // answer Ok, the dialog's default response.
                var token = new Entry { ActivatesDefault = true, Visibility = false, Hexpand = true };
                var box = new Box(Orientation.Vertical, 6) { BorderWidth = 12 };
                box.PackStart(new Label(UIResources.lblKeeperSingleSignOnToken) { Xalign = 0, Wrap = true }, false, false, 0);
                // The link button shows the address as its own label and opens it when clicked.
                box.PackStart(new LinkButton(url, url) { Halign = Align.Start }, false, false, 0);
                box.PackStart(token, false, false, 0);
                dialog.ContentArea.PackStart(box, true, true, 0);
                dialog.ShowAll();
                // Ok with an empty token counts as a cancel. For example, pressing Ok with the
                // field blank returns (Cancel, null), never (OK, "").
                var result = (ResponseType)dialog.Run() == ResponseType.Ok && !string.IsNullOrEmpty(token.Text) ? (DialogResult.OK, token.Text) : (DialogResult.Cancel, null);
                // The token has already been copied into result, so disposing the dialog here
                // loses nothing.
                dialog.Dispose();
                return result;
            });
        }


        private static DialogResult ToDialogResult(int response)
        {
            // Reject, the response of a push request or a finished wait, becomes Retry. Cancel,
            // closing the window and any other response become Cancel.
            switch ((ResponseType)response)
            {
                case ResponseType.Ok:
                    return DialogResult.OK;
                case ResponseType.Reject:
                    return DialogResult.Retry;
                default:
                    return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Holds the two-factor choices copied out of KeeperTwoFactorWindow, so they outlive the
        /// window destroyed in the finally block.
        /// </summary>
        private class KeeperTwoFactorResult : IKeeperTwoFactorResult
        {
            public ITwoFactorChannelInfo ChannelInfo { get; set; }

            public string Code { get; set; }

            public DialogResult DialogResult { get; set; }

            public TwoFactorDuration Duration { get; set; }

            public TwoFactorPushAction PushAction { get; set; }
        }
    }
}
