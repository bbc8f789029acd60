/*
 * Lets the user pick one of the offered Keeper data-key share channels from a combo box. The
 * constructor fills the box's list store with a localized label and a wrapper object for each
 * channel, then selects the first entry. ChannelInfo reads the active row's wrapper back to get
 * the chosen channel.
 */
using System.Collections.Generic;

using KeeperSecurity.Authentication;

using Client.Helpers;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

using Gtk;

namespace Client.Windows
{
    public class KeeperDataKeyWindow : BaseModalDialog
    {
        /// <summary>
        /// Column 0 of the store holds the display text and column 1 holds the
        /// KeeperDataKeyChannelItem, matching the AppendValues order in LoadSettings.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 0x01;

        private class KeeperDataKeyChannelItem
        {
            public IDataKeyChannelInfo ChannelInfo { get; set; }

            public override string ToString()
            {
                // The label comes from converting the Keeper channel to the application's own enum
                // and then localizing that enum's text.
                return LocalizationManager.GetEnumText(KeeperManager.ConvertDataKeyShareChannel(this.ChannelInfo.Channel));
            }
        }
#pragma warning disable 169, 649
        #region Builder Controls
        [Builder.Object] private readonly Image imgTitle;
        [Builder.Object] private readonly ComboBox cbChannel;
        [Builder.Object] private readonly ListStore storeChannel;
        #endregion
#pragma warning restore 169, 649

        public KeeperDataKeyWindow(IEnumerable<IDataKeyChannelInfo> channels) : this(channels, BuilderHelper.CreateBuilder())
        {
        }

        private KeeperDataKeyWindow(IEnumerable<IDataKeyChannelInfo> channels, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);

            this.imgTitle.Pixbuf = ImageResources.GetSvgLargeImage(SvgNames.RDM, ImagePaletteType.Color, null).ToPixbuf();

            this.LoadSettings(channels);
        }

        public IDataKeyChannelInfo ChannelInfo
        {
            get
            {
                // With no active row, such as after an empty channel list, this returns null
                // instead of a channel.
                if (!this.cbChannel.GetActiveIter(out TreeIter iter))
                {
                    return null;
                }

                return (this.storeChannel.GetValue(iter, COMBOBOX_COLUMN_VALUE) as KeeperDataKeyChannelItem)?.ChannelInfo;
            }
        }

        private void LoadSettings(IEnumerable<IDataKeyChannelInfo> channels)
        {
            foreach (IDataKeyChannelInfo channel in channels)
            {
                var item = new KeeperDataKeyChannelItem
                {
                    ChannelInfo = channel
                };

                this.storeChannel.AppendValues(item.ToString(), item);
            }

            // Selects the first channel by default, so the dialog has a selection unless the list
            // was empty.
            this.cbChannel.Active = 0;
        }
    }
}
