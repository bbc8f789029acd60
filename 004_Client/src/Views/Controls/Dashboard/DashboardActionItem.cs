/*
 * A dashboard flow-box tile built from a builder layout, holding a button, an image and a title
 * label. Clicked forwards subscriptions straight to the inner button's Clicked event. The
 * write-only properties push values into the widgets, or into the ActionButton created around this
 * tile.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Gdk;
using GLib;
using Gtk;
using Border = Gtk.Border;
using Label = Gtk.Label;
using Menu = Gtk.Menu;
using Timeout = GLib.Timeout;
using UI=Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace Client.Views.Controls.Dashboard
{
    public class DashboardActionItem : FlowBoxChild
    {
        [Builder.Object] private readonly Button button;
        [Builder.Object] private readonly Image imgConnection;
        [Builder.Object] private readonly Label lblTitle;
        private readonly ActionButton actionButton;

        public event EventHandler Clicked
        {
            add => button.Clicked += value;
            remove => button.Clicked -= value;
        }

        public DashboardActionItem() : this(BuilderHelper.CreateBuilder()) { }

        private DashboardActionItem(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);

            // Created once, after Autoconnect has bound the widgets; ActionState writes are
            // forwarded to it.
            actionButton = new ActionButton(this, true);
        }

        public ActionButton ActionButton => actionButton;

        public ActionState ActionState { set => actionButton.ActionState = value; }

        public Pixbuf Image { set => imgConnection.Pixbuf = value; }

        public string Title { set => lblTitle.Text = value; }
    }
}
