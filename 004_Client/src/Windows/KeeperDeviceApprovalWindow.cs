/*
 * Lets the user pick which Keeper device-approval channel to use from a combo box. The constructor
 * stores a localized label and a wrapper object for each channel in the combo box's list store,
 * then makes the first entry active. ChannelInfo takes the active row and returns the channel
 * inside its wrapper.
 */
using KeeperSecurity.Authentication;

using Client.Helpers;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

using Gtk;

namespace Client.Windows
{
    public class KeeperDeviceApprovalWindow : BaseModalDialog
    {
        /// <summary>
        /// Column 1 of the store holds the KeeperDeviceApprovalChannelItem, and column 0 holds its
        /// label, matching the AppendValues order below.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 0x01;

        private class KeeperDeviceApprovalChannelItem
        {
            public IDeviceApprovalChannelInfo ChannelInfo { get; set; }

            public override string ToString()
            {
                // A wrapper with no channel gets an empty label instead of throwing.
                return this.ChannelInfo != null
                    ? LocalizationManager.GetEnumText(KeeperManager.ConvertDeviceApprovalChannel(ChannelInfo.Channel))
                    : string.Empty;
            }
        }
#pragma warning disable 169, 649
        #region Builder Controls
        [Builder.Object] private readonly ComboBox cbChannel;
        [Builder.Object] private readonly Image imgTitle;
        [Builder.Object] private readonly ListStore storeChannel;
        #endregion
#pragma warning restore 169, 649

        public KeeperDeviceApprovalWindow(IDeviceApprovalChannelInfo[] channels) : this(channels, BuilderHelper.CreateBuilder())
        {
        }

        private KeeperDeviceApprovalWindow(IDeviceApprovalChannelInfo[] channels, Builder builder) : base(
            builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);

            this.imgTitle.Pixbuf = ImageResources.GetSvgLargeImage(SvgNames.RDM, ImagePaletteType.Color, null).ToPixbuf();

            this.LoadSettings(channels);
        }

        public IDeviceApprovalChannelInfo ChannelInfo
        {
            get
            {
                // If no row is active, for example because the channel array was empty, the result
                // is null.
                if (!this.cbChannel.GetActiveIter(out TreeIter iter))
                {
                    return null;
                }

                // The as cast gives null, not an exception, if the column holds something other
                // than the wrapper.
                return (this.storeChannel.GetValue(iter, COMBOBOX_COLUMN_VALUE) as KeeperDeviceApprovalChannelItem)
                    ?.ChannelInfo;
            }
        }

        private void LoadSettings(IDeviceApprovalChannelInfo[] channels)
        {
            foreach (IDeviceApprovalChannelInfo channel in channels)
            {
                var item = new KeeperDeviceApprovalChannelItem
                {
                    ChannelInfo = channel
                };

                this.storeChannel.AppendValues(item.ToString(), item);
            }

            // Preselects the first channel, so the user can confirm without choosing.
            this.cbChannel.Active = 0;
        }
    }
}
