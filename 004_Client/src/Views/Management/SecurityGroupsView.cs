namespace Client.Views.Management
{
    using Client.Helpers;
    using Client.Views.Controls;
    using Client.Windows.Management;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.RemoteDesktopManager.Services;
    using Daldevel.Utils;
    using Gtk;
    using System;
    using System.Linq;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>A security groups view.</summary>
    public class SecurityGroupsView : Gtk.Box
    {
        /// <summary>The txt search.</summary>
        [Gtk.Builder.Object]
        private readonly Gtk.Entry txtSearch;

        /// <summary>The but edit security group.</summary>
        [Gtk.Builder.Object]
        private readonly Gtk.Button butEditSecurityGroup;

        /// <summary>The but assign user access.</summary>
        [Gtk.Builder.Object]
        private readonly Gtk.Button butAssignUserAccess;

        /// <summary>The but delete security group.</summary>
        [Gtk.Builder.Object]
        private readonly Gtk.Button butDeleteSecurityGroup;

        /// <summary>List of tvSecurityGroups.</summary>
        [Gtk.Builder.Object]
        private readonly Gtk.TreeView tvSecurityGroupList;

        /// <summary>The filtered model.</summary>
        [Gtk.Builder.Object]
        private readonly Gtk.TreeModelFilter filteredModel;

        /// <summary>The store security groups.</summary>
        [Gtk.Builder.Object]
        private readonly Gtk.ListStore storeSecurityGroups;

        /// <summary>The cell description.</summary>
        [Gtk.Builder.Object]
        private readonly Gtk.CellRendererText cellDescription;

        /// <summary>The sorted model.</summary>
        private readonly Gtk.TreeModelSort sortedModel;

        /// <summary>The manager.</summary>
        private readonly Daldevel.RemoteDesktopManager.Managers.ISecurityManager manager;

        /// <summary>The Model name column identifier.</summary>
        private const int MODEL_NAME_COLUMN_ID = 1;

        /// <summary>The Model item column identifier.</summary>
        private const int MODEL_ITEM_COLUMN_ID = 3;

        /// <summary>The Model visible column identifier.</summary>
        private const int MODEL_VISIBLE_COLUMN_ID = 4;

        /// <summary>Initializes a new instance of the <see cref="SecurityGroupsView"/> class.</summary>
        /// <param name="manager">The manager.</param>
        public SecurityGroupsView(Daldevel.RemoteDesktopManager.Managers.ISecurityManager manager)
            : this(manager, BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>List of groups infoes.</summary>
        private readonly SortableBindingList<Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity> groupInfosList = new SortableBindingList<Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity>();

        /// <summary>Initializes a new instance of the <see cref="SecurityGroupsView"/> class.</summary>
        /// <param name="manager">The manager.</param>
        /// <param name="builder">The builder.</param>
        private SecurityGroupsView(Daldevel.RemoteDesktopManager.Managers.ISecurityManager manager, Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            // Autoconnect fills the builder fields that the rest of this constructor dereferences.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.manager = manager;
            cellDescription.Ellipsize = Pango.EllipsizeMode.End;


            // Only the backing list is filled here. The store stays empty until LoadList runs
            // after the models are chained.
            this.FillLists(groupInfosList);

            // The filter hides rows whose column 4 is false. AddToList therefore appends true in
            // that position so new rows start visible.
            if (tvSecurityGroupList.Model is Gtk.TreeModelFilter filter)
                filter.VisibleColumn = MODEL_VISIBLE_COLUMN_ID;

            // The view shows a sort over the filter over the store. Iterators from the view's
            // model belong to the sorted model and cannot be used on the store directly.
            this.sortedModel = new Gtk.TreeModelSort(this.filteredModel);
            this.tvSecurityGroupList.Model = this.sortedModel;
            this.sortedModel.SetSortColumnId(MODEL_NAME_COLUMN_ID, Gtk.SortType.Ascending);

            // ToArray takes a snapshot first, because LoadList clears groupInfosList before
            // re-adding each item.
            this.LoadList(this.groupInfosList.ToArray());
            this.SelectFirstGroupInfo();
        }

        /// <summary>Query if this object is group info selected.</summary>
        /// <returns>true if group info selected, false if not.</returns>
        private bool IsGroupInfoSelected()
        {
            return this.tvSecurityGroupList.Selection.GetSelected(out _);
        }

        /// <summary>Adds a to list.</summary>
        /// <param name="item">The item.</param>
        private void AddToList(Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity item)
        {
            this.groupInfosList.Add(item);
            // The value order must match the column constants: name at 1, the entity at 3 and the
            // visibility flag at 4.
            this.storeSecurityGroups.AppendValues(item.SmallImage.ToPixbuf(), item.Name, item.Description, item, true);
        }

        /// <summary>Loads a list.</summary>
        /// <param name="groupInfoListItems">The group information list items.</param>
        private void LoadList(Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity[] groupInfoListItems)
        {
            // LoadList clears both the store and the list and then re-adds each item, so each
            // group appears exactly once. A null input leaves both empty.
            if (groupInfosList == null)
                return;

            this.storeSecurityGroups.Clear();
            this.groupInfosList.Clear();

            groupInfoListItems?.ForEach(AddToList);
        }

        /// <summary>Fills the lists.</summary>
        /// <param name="source">Source for the.</param>
        private void FillLists(SortableBindingList<Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity> source)
        {
            // A null result from the manager is treated as no groups.
            Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity[] groupInfos = manager.GetAllGroupInfos() ?? new Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity[0];
            foreach (Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity groupInfo in groupInfos)
            {
                source.Add(groupInfo);
            }
        }

        /// <summary>Filter group infos.</summary>
        private void FilterGroupInfos()
        {
            // An empty search shows every row. Otherwise a row stays visible when its name or
            // description contains the text, ignoring case. For example, "adm" matches
            // "Administrators".
            this.storeSecurityGroups.Foreach((model, path, iter) =>
            {
                if (string.IsNullOrEmpty(this.txtSearch.Text))
                {
                    model.SetValue(iter, MODEL_VISIBLE_COLUMN_ID, true);
                }
                else
                {
                    Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity item = (Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity)model.GetValue(iter, MODEL_ITEM_COLUMN_ID);
                    bool visible = item.Name.ToUpper().Contains(this.txtSearch.Text.ToUpper()) || item.Description.ToUpper().Contains(txtSearch.Text.ToUpper());
                    model.SetValue(iter, MODEL_VISIBLE_COLUMN_ID, visible);
                }

                // Returning false continues the walk over all rows.
                return false;
            });

            // Filtering can hide the selected row, which drops the selection. The first visible
            // row is then selected.
            if (!this.IsGroupInfoSelected())
                this.SelectFirstGroupInfo();
        }

        /// <summary>Select group information.</summary>
        /// <param name="groupName">Name of the group.</param>
        private void SelectGroupInfo(string groupName)
        {
            if (groupName == null)
                return;

            TreeIter iter;
            if (this.tvSecurityGroupList.Model.GetIterFirst(out iter))
            {
                do
                {
                    // Rows are matched by name, so with duplicate names the first one in sort
                    // order is selected.
                    if ((string)this.tvSecurityGroupList.Model.GetValue(iter, MODEL_NAME_COLUMN_ID) == groupName)
                    {
                        this.tvSecurityGroupList.Selection.SelectIter(iter);
                        this.tvSecurityGroupList.ScrollToCell(this.tvSecurityGroupList.Model.GetPath(iter), null, true, 0, 0);
                        break;
                    }
                }
                while (this.tvSecurityGroupList.Model.IterNext(ref iter));
            }

            // Filtering runs after selecting, so a target hidden by the current search is replaced
            // by the first visible row.
            this.FilterGroupInfos();
        }

        /// <summary>Selects the first group information.</summary>
        private void SelectFirstGroupInfo()
        {
            // The view's model is the sorted filter, so this selects the first visible row in name
            // order.
            if (this.tvSecurityGroupList.Model.GetIterFirst(out TreeIter iter))
            {
                this.tvSecurityGroupList.Selection.SelectIter(iter);
            }
        }

        /// <summary>Process the save group described by groupInfo.</summary>
        /// <param name="groupInfo">Information describing the group.</param>
        /// <param name="saveDataRowResult">The save data row result.</param>
        /// <returns>true if it succeeds, false if it fails.</returns>
        private bool ProcessSaveGroup(Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity groupInfo, SaveDataRowResult saveDataRowResult)
        {
            switch (saveDataRowResult)
            {
                case SaveDataRowResult.Failed:
                    UIManager.ShowErrorMessage(MsgResources.UnableToSaveGroup);
                    return false;

                // Only Added and Modified are logged. Any other result counts as success without a
                // log entry.
                case SaveDataRowResult.Added:
                    manager.LogGroupAdded(groupInfo);
                    break;

                case SaveDataRowResult.Modified:
                    manager.LogGroupEdited(groupInfo);
                    break;
            }

            return true;
        }

        /// <summary>Assign user group information.</summary>
        /// <param name="groupInfo">Information describing the group.</param>
        private void AssignUserGroupInfo(Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity groupInfo)
        {
            if (groupInfo == null)
                return;

            SecurityGroupInfoAssignWindow securityGroupInfoAssignWindow = new SecurityGroupInfoAssignWindow(manager, groupInfo);

            try
            {
                securityGroupInfoAssignWindow.Run();
            }
            finally
            {
                // This refresh runs even if Run throws, so the list reflects any assignments
                // already made.
                this.RefreshSecurityGroups(true, false);
                securityGroupInfoAssignWindow.Destroy();
            }
        }

        /// <summary>Edit or add group information.</summary>
        /// <param name="groupInfo">Information describing the group.</param>
        private void EditOrAddGroupInfo(Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity groupInfo)
        {
            if (groupInfo == null)
                return;

            SecurityGroupInfoWindow securityGroupInfoWindow = new SecurityGroupInfoWindow(manager, groupInfo);

            // Any response other than OK, including closing the window, discards the dialog
            // without saving. Edits made in the dialog may already have changed the entity object.
            if (securityGroupInfoWindow.Run() != (int)ResponseType.Ok)
            {
                securityGroupInfoWindow.Destroy();
                return;
            }

            securityGroupInfoWindow.Destroy();
            SaveDataRowResult result = manager.SaveGroupInfo(groupInfo);

            // A group that is not yet in the list is new. After it is saved it is selected, and
            // the assign dialog opens right away.
            if (this.ProcessSaveGroup(groupInfo, result) && !this.groupInfosList.Contains(groupInfo))
            {
                this.groupInfosList.Add(groupInfo);

                this.RefreshSecurityGroups(true, false);

                this.SelectGroupInfo(groupInfo.Name);
                this.AssignUserGroupInfo(groupInfo);
            }

            // This refresh runs after every successful or failed save, and it runs again after the
            // new-group path.
            this.RefreshSecurityGroups(true, false);
        }

        /// <summary>Deletes the group information described by groupInfo.</summary>
        /// <param name="groupInfo">Information describing the group.</param>
        private void DeleteGroupInfo(Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity groupInfo)
        {
            if (groupInfo == null)
                return;

            if (UIManager.ShowYesNoQuestionMessage(string.Format(MsgResources.DoYouReallyWantToDeleteTheGroupX, groupInfo.Name)) != System.Windows.Forms.DialogResult.Yes)
                return;

            if (manager.DeleteGroupInfo(groupInfo.ID.ToGuid()))
            {
                manager.LogGroupDeleted(groupInfo);
            }

            // The group is removed from the list even if the delete call returned false. The
            // refresh then rebuilds the list from the manager.
            this.groupInfosList.Remove(groupInfo);

            this.RefreshSecurityGroups(true, false);
            SelectFirstGroupInfo();
        }

        /// <summary>Refresh security groups.</summary>
        /// <param name="forceRefresh">true to force refresh.</param>
        /// <param name="useCache">true to use cache.</param>
        private void RefreshSecurityGroups(bool forceRefresh, bool useCache = false)
        {
            // Users without the Manager right get no refresh at all, so the list keeps its old
            // contents.
            if (!SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.Manager))
                return;

            if (forceRefresh)
                ConnectionManager.ResetCache(null);

            // The name is captured before the rebuild replaces the rows, so the same group can be
            // reselected afterwards.
            string groupName = GetSelectedGroupInfo()?.Name;

            // With this class's calls (force is true) the list is always rebuilt. The cache flag
            // only matters when force is false.
            if (forceRefresh || !useCache || groupInfosList == null)
            {
                this.groupInfosList?.Clear();
                this.FillLists(groupInfosList);

                this.LoadList(this.groupInfosList?.ToArray());
            }

            this.SelectGroupInfo(groupName);
        }

        /// <summary>Executes the add action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnAdd(object sender, System.EventArgs args)
        {
            this.EditOrAddGroupInfo(new Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity());
        }

        /// <summary>Executes the edit action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnEdit(object sender, System.EventArgs args)
        {
            this.EditOrAddGroupInfo(this.GetSelectedGroupInfo());
        }

        /// <summary>Executes the assign action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnAssign(object sender, System.EventArgs args)
        {
            this.AssignUserGroupInfo(this.GetSelectedGroupInfo());
        }

        /// <summary>Executes the delete action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnDelete(object sender, System.EventArgs args)
        {
            this.DeleteGroupInfo(this.GetSelectedGroupInfo());
        }

        /// <summary>Executes the refresh action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnRefresh(object sender, System.EventArgs args)
        {
            this.RefreshSecurityGroups(true, false);
            this.FilterGroupInfos();
        }

        /// <summary>Executes the row activated action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnRowActivated(object sender, Gtk.RowActivatedArgs args)
        {
            this.EditOrAddGroupInfo(this.GetSelectedGroupInfo());
        }

        /// <summary>Executes the filter text changed action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnFilterTextChanged(object sender, System.EventArgs args)
        {
            this.FilterGroupInfos();
        }

        /// <summary>Executes the selection changed action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnSelectionChanged(object sender, System.EventArgs args)
        {
            this.butEditSecurityGroup.Sensitive = this.butAssignUserAccess.Sensitive = this.butDeleteSecurityGroup.Sensitive = this.IsGroupInfoSelected();
        }

        /// <summary>Gets the selected group information.</summary>
        /// <returns>The selected group information.</returns>
        private Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity GetSelectedGroupInfo()
        {
            // The entity object itself is stored in column 3. Edits to it therefore change the
            // same instance held in groupInfosList.
            if (this.tvSecurityGroupList.Selection.GetSelected(out ITreeModel model, out TreeIter iter))
                return (Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity)model.GetValue(iter, MODEL_ITEM_COLUMN_ID);

            return null;
        }
    }
}
