/*
 * Edits an ordered list of port knocks in a tree view whose store keeps the protocol name, port,
 * protocol type and the PortKnock object in columns 0 to 3. The ObservableCollection orderList
 * holds the real order. Add, delete and edit change it and the store row in step, while moves
 * reorder orderList and rebuild the store from it through Reload. A single popover serves both Add
 * and Edit, and OnOk tells them apart by the widget it was anchored to. Reading PortKnocks returns
 * the items with SortPriority set to their position.
 */
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Gtk;
using System;
using System.Collections.ObjectModel;

namespace Client.Views.Connections
{
    public class PortKnocksView : Gtk.Grid
    {
        /// <summary>
        /// Store column holding the PortKnock object itself, used to map a selected row back to its
        /// item.
        /// </summary>
        private const int MODEL_VALUE_COLUMN_ID = 3;

        [Gtk.Builder.Object] private readonly Gtk.TreeView tvPortKnocks;
        [Gtk.Builder.Object] private readonly Gtk.ListStore storePortKnocks;
        [Gtk.Builder.Object] private readonly Gtk.Button butEdit;
        [Gtk.Builder.Object] private readonly Gtk.Button butDelete;
        [Gtk.Builder.Object] private readonly Gtk.Button butMoveUp;
        [Gtk.Builder.Object] private readonly Gtk.Button butMoveDown;
        [Gtk.Builder.Object] private readonly Gtk.Popover popAddEdit;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbProtocolType;
        [Gtk.Builder.Object] private readonly Gtk.SpinButton sbPort;
        public PortKnocksView() : this(Helpers.BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// Holds the display order; each item's index becomes its SortPriority.
        /// </summary>
        private readonly ObservableCollection<PortKnock> orderList = new ObservableCollection<PortKnock>();

        /// <summary>
        /// Binds fields and handlers from the builder, then translates both the main widget and the
        /// add/edit popover.
        /// </summary>
        private PortKnocksView(Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            Helpers.BuilderHelper.Translate(this);
            Helpers.BuilderHelper.Translate(this.popAddEdit);
        }

        /// <summary>
        /// Builds a new list on each read and stamps SortPriority on each item in place, so the
        /// objects held here change too. Example: items A, B, C get 0, 1, 2.
        /// </summary>
        public System.Collections.Generic.List<PortKnock> PortKnocks
        {
            get
            {
                System.Collections.Generic.List<PortKnock> portKnocks = new System.Collections.Generic.List<PortKnock>();
                foreach (PortKnock portKnock in this.orderList)
                {
                    portKnock.SortPriority = this.orderList.IndexOf(portKnock);
                    portKnocks.Add(portKnock);
                }
                return portKnocks;
            }
        }

        /// <summary>
        /// Appends the given knocks to the store and to orderList in array order, after anything
        /// already listed, then selects the first row.
        /// </summary>
        public void LoadSettings(PortKnock[] portKnocks)
        {
            foreach (PortKnock portKnock in portKnocks)
            {
                this.storePortKnocks.AppendValues(portKnock.ProtocolType.ToString(), portKnock.Port, portKnock.ProtocolType, portKnock);
                this.orderList.Add(portKnock);
            }
            this.SelectFirstPortKnock();
            this.SetControlStates();
        }

        /// <summary>
        /// Rebuilds every store row from orderList. The selection is lost, so callers reselect
        /// afterwards.
        /// </summary>
        private void Reload()
        {
            this.storePortKnocks.Clear();
            foreach (PortKnock portKnock in this.orderList)
            {
                this.storePortKnocks.AppendValues(portKnock.ProtocolType.ToString(), portKnock.Port, portKnock.ProtocolType, portKnock);
            }
        }

        private void SelectFirstPortKnock()
        {
            if (tvPortKnocks.Model.GetIterFirst(out var selectedIter))
            {
                this.tvPortKnocks.Selection.SelectIter(selectedIter);
            }
        }

        /// <summary>
        /// Finds the row whose column 3 value is == to the given item, then selects it and scrolls
        /// it into view. A null item or no match leaves the selection unchanged.
        /// </summary>
        private void SelectPortKnock(PortKnock portKnock)
        {
            if (portKnock == null)
            {
                return;
            }

            if (tvPortKnocks.Model.GetIterFirst(out var selectedIter))
            {
                do
                {
                    PortKnock currentPortKnock = (PortKnock)this.tvPortKnocks.Model.GetValue(selectedIter, MODEL_VALUE_COLUMN_ID);
                    if (currentPortKnock == portKnock)
                    {
                        this.tvPortKnocks.Selection.SelectIter(selectedIter);
                        this.tvPortKnocks.ScrollToCell(this.tvPortKnocks.Model.GetPath(selectedIter), null, true, 0f, 0f);
                        return;
                    }
                } while (tvPortKnocks.Model.IterNext(ref selectedIter));
            }
        }

        /// <summary>
        /// Reads the enum value from column 1 of the protocol combo, or returns NoPortKnock when no
        /// entry is active.
        /// </summary>
        private PortKnockProtocolType GetProtocolType()
        {
            if (this.cbProtocolType.GetActiveIter(out var selectedIter))
            {
                return (PortKnockProtocolType)this.cbProtocolType.Model.GetValue(selectedIter, 1);
            }

            return PortKnockProtocolType.NoPortKnock;
        }

        /// <summary>
        /// Returns the selected item and its iter, or null with TreeIter.Zero when nothing is
        /// selected.
        /// </summary>
        private PortKnock GetSelectedPortKnock(out TreeIter selectedIter)
        {
            selectedIter = TreeIter.Zero;

            if (this.tvPortKnocks.Selection.GetSelected(out var model, out var iter))
            {
                selectedIter = iter;
                return (PortKnock)model.GetValue(iter, MODEL_VALUE_COLUMN_ID);
            }

            return null;
        }

        private bool HasSelectedPortKnock()
        {
            var portKnock = this.GetSelectedPortKnock(out var iter);
            return portKnock != null;
        }

        /// <summary>
        /// Prepares the popover for a new knock: the protocol list is rebuilt with NoPortKnock
        /// preselected and the port set to 0. Anchoring to the sender lets OnOk see that this was
        /// not the Edit button.
        /// </summary>
        private void OnAdd(object sender, EventArgs args)
        {
            (this.cbProtocolType.Model as ListStore)?.Clear();
            Client.Helpers.EnumHelper.PopulateLocalized<PortKnockProtocolType>(this.cbProtocolType, value =>
            {
                return value == PortKnockProtocolType.NoPortKnock;
            });
            this.sbPort.Value = 0;

            this.popAddEdit.RelativeTo = sender as Widget;
            this.popAddEdit.Show();
        }

        /// <summary>
        /// Asks for confirmation first. It then removes the row and the item from both collections
        /// so they stay in step, and selects the first remaining row.
        /// </summary>
        private void OnRemove(object sender, EventArgs args)
        {
            var portKnock = GetSelectedPortKnock(out var iter);
            if (portKnock == null)
            {
                return;
            }
            var result = Daldevel.RemoteDesktopManager.Kernel.UIService.ShowYesNoQuestionMessage(MsgResources.DoYouReallyWantToDeleteTheSelectedPortKnock);

            if (result != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }
            this.storePortKnocks.Remove(ref iter);
            this.orderList.Remove(portKnock);
            this.SelectFirstPortKnock();
            this.SetControlStates();
        }

        /// <summary>
        /// Fills the popover with the selected knock's protocol and port. Anchoring it to the Edit
        /// button makes OnOk update this item rather than add one.
        /// </summary>
        private void OnEdit(object sender, EventArgs args)
        {
            var portKnock = this.GetSelectedPortKnock(out var iter);
            if (portKnock == null)
            {
                return;
            }
            (this.cbProtocolType.Model as ListStore)?.Clear();
            Helpers.EnumHelper.PopulateLocalized<PortKnockProtocolType>(this.cbProtocolType, value =>
            {
                return value == portKnock.ProtocolType;
            });
            this.sbPort.Value = portKnock.Port;

            this.popAddEdit.RelativeTo = sender as Widget;
            this.popAddEdit.Show();
        }

        /// <summary>
        /// Swaps the item with the one before it, e.g. index 2 moves to 1. It relies on
        /// SetControlStates disabling the button at index 0, since Move(0, -1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void OnMoveUp(object sender, EventArgs args)
        {
            var portKnock = this.GetSelectedPortKnock(out var iter);
            if (portKnock == null)
            {
                return;
            }

            int currentPriority = this.orderList.IndexOf(portKnock);

            this.orderList.Move(currentPriority, currentPriority - 1);
            this.Reload();
            this.SelectPortKnock(portKnock);
            this.SetControlStates();
        }

        /// <summary>
        /// Mirror of OnMoveUp. The button is disabled on the last item, where a move to index Count
        /// would throw.
        /// </summary>
        private void OnMoveDown(object sender, EventArgs args)
        {
            var portKnock = this.GetSelectedPortKnock(out var iter);
            if (portKnock == null)
            {
                return;
            }

            int currentPriority = this.orderList.IndexOf(portKnock);
            
            this.orderList.Move(currentPriority, currentPriority + 1);
            this.Reload();
            this.SelectPortKnock(portKnock);
            this.SetControlStates();
        }

        private void OnCancel(object sender, EventArgs args)
        {
            this.popAddEdit.Hide();
        }

        /// <summary>
        /// The edit branch changes the selected PortKnock in place, so it keeps its position in
        /// orderList, and rewrites its store row. The add branch appends a new item to both
        /// collections. Either way the item ends up selected and the popover closes.
        /// </summary>
        private void OnOk(object sender, EventArgs args)
        {
            if (this.popAddEdit.RelativeTo == this.butEdit)
            {
                var portKnock = this.GetSelectedPortKnock(out var iter);
                if (portKnock == null)
                {
                    return;
                }
                portKnock.ProtocolType = this.GetProtocolType();
                portKnock.Port = this.sbPort.ValueAsInt;
                this.storePortKnocks.SetValues(iter, portKnock.ProtocolType.ToString(), portKnock.Port, portKnock.ProtocolType, portKnock);
                this.SelectPortKnock(portKnock);
            }
            else
            {
                PortKnock portKnock = new PortKnock();
                portKnock.ProtocolType = this.GetProtocolType();
                portKnock.Port = this.sbPort.ValueAsInt;
                this.storePortKnocks.AppendValues(portKnock.ProtocolType.ToString(), portKnock.Port, portKnock.ProtocolType, portKnock);
                this.orderList.Add(portKnock);
                this.SelectPortKnock(portKnock);
            }
            this.popAddEdit.Hide();
            this.SetControlStates();
        }

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            this.SetControlStates();
        }

        /// <summary>
        /// Move Up is enabled only above index 0 and Move Down only below the last index; with 3
        /// items and index 2 selected, Up is on and Down is off. Edit and Delete just need a
        /// selection.
        /// </summary>
        private void SetControlStates()
        {
            if (this.HasSelectedPortKnock())
            {
                var portKnock = this.GetSelectedPortKnock(out var iter);
                this.butMoveUp.Sensitive = this.orderList.IndexOf(portKnock) > 0;
                this.butMoveDown.Sensitive = this.orderList.IndexOf(portKnock) < orderList.Count - 1;
                this.butEdit.Sensitive = this.butDelete.Sensitive =  true;
            }
            else
            {
                this.butMoveUp.Sensitive = this.butMoveDown.Sensitive = this.butEdit.Sensitive = this.butDelete.Sensitive = false;
            }
        }
    }
}
