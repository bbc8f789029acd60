using System.Linq;
using KeeperSecurity.Authentication;
using Gtk;

namespace Client.Windows
{
    public partial class KeeperTwoFactorWindow
    {
        /// <summary>
        /// Shows what the selected channel offers: the code field for a channel that takes a
        /// code, the remember duration where the channel keeps one, a push button per request the
        /// channel can send; and the invalid-code hint when the last code was refused.
        /// </summary>
        private void SetControlStates()
        {
            ITwoFactorChannelInfo channel = ChannelInfo;

            lblCode.Sensitive = channel is ITwoFactorAppCodeInfo;
            txtCode.Sensitive = channel is ITwoFactorAppCodeInfo;
            lblDuration.Visible = channel is ITwoFactorDurationInfo;
            cbDuration.Visible = channel is ITwoFactorDurationInfo;
            lblInvalidCode.Visible = invalidCode;

            SetPushButtonState(butDuoPush, TwoFactorPushAction.DuoPush);
            SetPushButtonState(butDuoSMS, TwoFactorPushAction.DuoSms);
            SetPushButtonState(butDuoVoiceCall, TwoFactorPushAction.DuoVoice);
            SetPushButtonState(butSMS, TwoFactorPushAction.TextMessage);
            SetPushButtonState(butKeeperDNA, TwoFactorPushAction.KeeperDna);
            SetPushButtonState(butEmail, TwoFactorPushAction.Email);
            SetPushButtonState(butSecurityKey, TwoFactorPushAction.SecurityKey);
        }

        private void SetPushButtonState(Button button, TwoFactorPushAction action)
        {
            button.Visible = supportedPushActions != null && supportedPushActions.Contains(action);
        }
    }
}
