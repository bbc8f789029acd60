namespace Client.Views.Controls
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// One row of <see cref="Client.Windows.EquivalentUrlsWindow"/>: an address. A row left blank
    /// is dropped when the list is read.
    /// </summary>
    public class EquivalentUrlSettingsItem : FlowBoxChild
    {
        [UI]
        private readonly Entry txtUrl = null;

        public EquivalentUrlSettingsItem() : this(new EquivalentUrlItem())
        {
        }

        public EquivalentUrlSettingsItem(EquivalentUrlItem equivalentUrlItem) : this(equivalentUrlItem, BuilderHelper.CreateBuilder())
        {
        }

        private EquivalentUrlSettingsItem(EquivalentUrlItem equivalentUrlItem, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();

            this.EquivalentUrlItem = equivalentUrlItem;
            this.txtUrl.Text = equivalentUrlItem.Url ?? string.Empty;
        }

        public EquivalentUrlItem EquivalentUrlItem { get; }

        /// <summary>
        /// Writes the address to the item. False for a blank address, which is not kept.
        /// </summary>
        public bool Save()
        {
            var url = this.txtUrl.Text.Trim();
            if (url.Length == 0)
            {
                return false;
            }

            this.EquivalentUrlItem.Url = url;
            return true;
        }
    }
}
