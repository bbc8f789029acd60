/*
 * Shows a GTK dialog that lists Keeper two-factor channels and lets the user enter a code, pick a
 * duration, or trigger a push action. The constructor fills the channel store with one row per
 * channel and selects the first row. A channel change recomputes the supported push actions and
 * control states. A push button records PushAction and responds Reject, while the caller reads
 * ChannelInfo, Code and Duration from the widgets after the dialog closes.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using KeeperSecurity.Authentication;
using Gtk;
using Extensions = Daldevel.RemoteDesktopManager.Services.Extensions;

namespace Client.Windows
{
    public partial class KeeperTwoFactorWindow : BaseModalDialog
    {
        /// <summary>
        /// Column 0 holds the display text and column 1 the KeeperTwoFactorChannelItem or duration
        /// value, matching the AppendValues order.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;

        [Builder.ObjectAttribute] private readonly Image  imgTitle;
        [Builder.ObjectAttribute] private readonly Label  lblCode;
        [Builder.ObjectAttribute] private readonly Label  lblInvalidCode;
        [Builder.ObjectAttribute] private readonly Label  lblDuration;
        [Builder.ObjectAttribute] private readonly Button butDuoPush;
        [Builder.ObjectAttribute] private readonly Button butDuoSMS;
        [Builder.ObjectAttribute] private readonly Button butDuoVoiceCall;
        [Builder.ObjectAttribute] private readonly Button butSMS;
        [Builder.ObjectAttribute] private readonly Button butKeeperDNA;
        [Builder.ObjectAttribute] private readonly Button butEmail;
        [Builder.ObjectAttribute] private readonly Button butSecurityKey;
        [Builder.ObjectAttribute] private readonly Entry  txtCode;
        [Builder.ObjectAttribute] private readonly ComboBox cbChannel;
        [Builder.ObjectAttribute] private readonly ComboBox cbDuration;
        [Builder.ObjectAttribute] private readonly ListStore storeChannel;
        [Builder.ObjectAttribute] private readonly ListStore storeDuration;
        [Builder.ObjectAttribute] private readonly SizeGroup sgPushAction;

        /// <summary>
        /// Passed in by the caller when a previously entered code was rejected.
        /// </summary>
        private readonly bool invalidCode;

        /// <summary>
        /// Holds the actions of the selected push channel; it is null for any channel that is not a
        /// push channel.
        /// </summary>
        private TwoFactorPushAction[] supportedPushActions;

        public KeeperTwoFactorWindow(ITwoFactorChannelInfo[] channels, bool invalidCode = false) : this(channels, invalidCode, BuilderHelper.CreateBuilder())
        {
        }

        private KeeperTwoFactorWindow(ITwoFactorChannelInfo[] channels, bool invalidCode, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);

            imgTitle.Pixbuf = Extensions.ToPixbuf(ImageResources.GetSvgLargeImage(SvgNames.RDM));
            
            this.invalidCode = invalidCode;

            LoadSettings(channels);
        }

        /// <summary>
        /// Returns null when no row is active, for example when the channels array was empty.
        /// </summary>
        public ITwoFactorChannelInfo ChannelInfo
        {
            get
            {
                if (!cbChannel.GetActiveIter(out TreeIter iter))
                {
                    return null;
                }

                return (storeChannel.GetValue(iter, COMBOBOX_COLUMN_VALUE) as KeeperTwoFactorChannelItem)?.ChannelInfo;
            }
        }

        public string Code => txtCode.Text;

        public TwoFactorDuration Duration
        {
            get
            {
                // When no duration row is active, the default KeeperTwoFactorDuration is
                // converted.
                return KeeperManager.ConvertDuration(cbDuration.GetActiveIter(out TreeIter iter) ? (KeeperTwoFactorDuration)storeDuration.GetValue(iter, COMBOBOX_COLUMN_VALUE) : default);
            }
        }

        public TwoFactorPushAction PushAction { get; private set; }

        private void LoadSettings(ITwoFactorChannelInfo[] channels)
        {
            foreach (ITwoFactorChannelInfo channel in channels)
            {
                KeeperTwoFactorChannelItem channelType = new KeeperTwoFactorChannelItem()
                {
                    ChannelInfo = channel
                };
            
                storeChannel.AppendValues(channelType.ToString(), channelType);
            }

            // Selects the first row; with no channels there is no row to select and ChannelInfo
            // stays null.
            cbChannel.Active = 0;

            // The predicate is true only for the default KeeperTwoFactorDuration value.
            EnumHelper.PopulateLocalized(cbDuration, (KeeperTwoFactorDuration value) => value == default(KeeperTwoFactorDuration));
        }

        private void UpdateChannelInfo()
        {
            // Reset first, so that switching from a push channel to another kind does not keep the
            // old actions.
            supportedPushActions = null;

            if (ChannelInfo is ITwoFactorPushInfo pushInfo)
            {
                supportedPushActions = pushInfo.SupportedActions;
            }

            SetControlStates();
        }

        private void OnChannelChanged(object sender, EventArgs args)
        {
            UpdateChannelInfo();
        }

        private void OnPushAction(object sender, EventArgs args)
        {
            // Ignores clicks unless the selected channel supports push actions.
            if (!(sender is Button button) || !(ChannelInfo is ITwoFactorPushInfo))
            {
                return;
            }

            if (button == butDuoPush)
            {
                PushAction = TwoFactorPushAction.DuoPush;
            }
            else if (button == butDuoSMS)
            {
                PushAction = TwoFactorPushAction.DuoSms;
            }
            else if (button == butDuoVoiceCall)
            {
                PushAction = TwoFactorPushAction.DuoVoice;
            }
            else if (button == butSMS)
            {
                PushAction = TwoFactorPushAction.TextMessage;
            }
            else if (button == butKeeperDNA)
            {
                PushAction = TwoFactorPushAction.KeeperDna;
            }
            else if (button == butEmail)
            {
                PushAction = TwoFactorPushAction.Email;
            }
            else if (button == butSecurityKey)
            {
                PushAction = TwoFactorPushAction.SecurityKey;
            }

            // Reject marks the push path; a button not matched above keeps the previous
            // PushAction.
            Respond(ResponseType.Reject);
            this.Hide();
        }

        private class KeeperTwoFactorChannelItem
        {
            public ITwoFactorChannelInfo ChannelInfo { get; set; }

            /// <summary>
            /// Gives the localized channel name shown in the combo box, or an empty string when
            /// ChannelInfo is null.
            /// </summary>
            public override string ToString()
            {
                if (ChannelInfo != null)
                {
                    return LocalizationManager.GetEnumText(KeeperManager.ConvertTwoFactorChannel(ChannelInfo.Channel));
                }

                return string.Empty;
            }
        }
    }
}
