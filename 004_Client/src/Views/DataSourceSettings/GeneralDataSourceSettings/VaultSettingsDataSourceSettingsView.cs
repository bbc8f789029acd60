/*
 * Edits a data source's vault security role override, the rights for each vault action, and the
 * list of vault entry templates. The constructor creates seventeen PermissionsEditorView widgets,
 * places them in grouped boxes and keeps them in permissionEditors, then loads the settings and
 * sets control states. Templates live in storeVaultTemplates as rows of name, description and
 * Connection, and the tree view shows them through the sorting model sortStoreVaultTemplates. For
 * that reason, iters and paths taken from the view are converted to store iters before the store
 * is read or changed. Save writes the override, lets every editor write its own right, and
 * replaces the template list with the store's contents.
 */
using Client.Helpers;
using Client.Interfaces;
using Client.Views.Connections;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Gtk;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Views.DataSourceSettings.GeneralDataSourceSettings
{
    public class VaultSettingsDataSourceSettingsView : Gtk.Frame, ISettingPage
    {
        /// <summary>
        /// Index of the combo model column that holds the SecurityRoleOverride value.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;
        /// <summary>
        /// Store column order set by AddTemplate: name, description, then the Connection object
        /// itself.
        /// </summary>
        private const int MODEL_NAME_COLUMN_ID = 0;
        private const int MODEL_DESCRIPTION_COLUMN_ID = 1;
        private const int MODEL_ITEM_COLUMN_ID = 2;

        [Builder.Object] private readonly Frame framePermissions;
        [Builder.Object] private readonly Frame frameTemplates;
        [Builder.Object] private readonly Box generalBox;
        [Builder.Object] private readonly Box securityBox;
        [Builder.Object] private readonly Box attachmentsBox;
        [Builder.Object] private readonly Box handbookBox;
        [Builder.Object] private readonly Box moreBox;
        [Builder.Object] private readonly Box rootBox;
        [Builder.Object] private readonly Notebook notebookRole;
        [Builder.Object] private readonly Button butAddTemplate;
        [Builder.Object] private readonly Button butEditTemplate;
        [Builder.Object] private readonly Button butDeleteTemplate;
        [Builder.Object] private readonly ComboBox cbSecurityRoleOverride;
        [Builder.Object] private readonly TreeView tvVaultTemplates;
        [Builder.Object] private readonly TreeStore storeVaultTemplates;
        /// <summary>
        /// Sorted view over storeVaultTemplates. Its iters and paths differ from the store's and
        /// must be converted with ConvertIterToChildIter or ConvertChildIterToIter.
        /// </summary>
        [Builder.Object] private readonly TreeModelSort sortStoreVaultTemplates;

        private readonly BaseConnectionDataSource dataSource;
        /// <summary>
        /// Load, Save and SetControlStates each loop over this list, so an editor that is not added
        /// here is never loaded, saved or enabled.
        /// </summary>
        private readonly List<PermissionsEditorView> permissionEditors = new List<PermissionsEditorView>();

        public VaultSettingsDataSourceSettingsView(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder())
        {
        }

        private SecurityRoleOverride CurrentOverrideMode
        {
            get
            {
                TreeIter iter;
                return cbSecurityRoleOverride.GetActiveIter(out iter) ? (SecurityRoleOverride)cbSecurityRoleOverride.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE) : default(SecurityRoleOverride);
            }
        }

        /// <summary>
        /// Selection callbacks supply iters of the sorted model, so each one is converted to a
        /// store iter before the Connection is read. Rows with no Connection are skipped, and an
        /// empty selection gives an empty array.
        /// </summary>
        private Connection[] SelectedTemplates
        {
            get
            {
                List<Connection> templateList = new List<Connection>();
                tvVaultTemplates.Selection.SelectedForeach((treeModel, path, treeIter) =>
                {
                    TreeIter iter = this.sortStoreVaultTemplates.ConvertIterToChildIter(treeIter);
                    Connection template = this.storeVaultTemplates.GetValue(iter, MODEL_ITEM_COLUMN_ID) as Connection;
                    if (template == null)
                        return;

                    templateList.Add(template);
                });

                return templateList.ToArray();
            }
        }

        private VaultSettingsDataSourceSettingsView(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.dataSource = dataSource;

            // Each editor handles one SecurityRoleRight, and AllowNever is set on every one of
            // them.
            var permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultGeneralDelete, AllowNever = true };
            generalBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultGeneralEdit, AllowNever = true };
            generalBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultGeneralCopy, AllowNever = true };
            generalBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultGeneralExport, AllowNever = true };
            generalBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultGeneralShortcut, AllowNever = true };
            generalBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultGeneralMove, AllowNever = true };
            generalBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultGeneralCopyPaste, AllowNever = true };
            generalBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultSecurityEdit, AllowNever = true };
            securityBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultSecurityManageRole, AllowNever = true };
            securityBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultSecurityManageUser, AllowNever = true };
            securityBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.AttachmentEdit, AllowNever = true };
            attachmentsBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.AttachmentView, AllowNever = true };
            attachmentsBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.BaseConnectionEntryHandbookEdit, AllowNever = true };
            handbookBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.BaseConnectionEntryHandbookView, AllowNever = true };
            handbookBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultToolView, AllowNever = true };
            moreBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.VaultSynchronization, AllowNever = true };
            moreBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            permissionEditor = new PermissionsEditorView { RoleRight = SecurityRoleRight.PlaybackRecordings, AllowNever = true };
            moreBox.Add(permissionEditor);
            this.permissionEditors.Add(permissionEditor);

            // Sorts the displayed templates by column 0, the template name, in ascending order.
            this.sortStoreVaultTemplates.SetSortColumnId(0, SortType.Ascending);

            LoadSettings();
            SetControlStates();
        }

        private void AddTemplate(Connection template, out TreeIter iter)
        {
            // The value order must match the MODEL_* column constants. The returned iter belongs
            // to the unsorted store.
            iter = this.storeVaultTemplates.AppendValues(template.TemplateName, template.Template.Description, template);
        }

        public bool Save()
        {
            var settings = dataSource.GetDataSourceSettings().Clone();

            settings.VaultSecurityRoleOverride = CurrentOverrideMode;

            // Each editor writes the value of its own right into the cloned settings.
            foreach (var permissionEditor in this.permissionEditors)
            {
                permissionEditor.Save(settings);
            }

            List<Connection> templateList = new List<Connection>();
            // Returning false makes Foreach continue, so every row is visited. Templates are saved
            // in store insertion order, not in the sorted display order.
            this.storeVaultTemplates.Foreach((model, path, iter) =>
            {
                Connection template = model.GetValue(iter, MODEL_ITEM_COLUMN_ID) as Connection;
                if (template == null)
                    return false;

                templateList.Add(template);
                return false;
            });

            // Replaces the whole template array; a template deleted from the view is therefore
            // dropped when saved.
            settings.VaultTemplates = templateList.ToArray();

            DataSourceManager.SaveDataSourceSettings(dataSource, settings);

            return true;
        }

        private void LoadSettings()
        {
            var settings = dataSource.GetDataSourceSettings();
            // Everyone and Never are left out of the list, but SetControlStates still checks Deny
            // (the value of Never), for stored values that arrive from elsewhere.
            List<SecurityRoleOverride> excludedOverrides = new List<SecurityRoleOverride>
            {
                SecurityRoleOverride.Everyone,
                SecurityRoleOverride.Never,
            };
            
            EnumHelper.PopulateLocalized(
                cbSecurityRoleOverride, 
                value => settings.VaultSecurityRoleOverride == value,
                excludedOverrides.ToArray());
            
            foreach (var permissionEditor in this.permissionEditors)
            {
                // Each editor reads the value of its own right from the settings.
                permissionEditor.LoadPermission(settings, true);
            }

            // The store is cleared first so that loading again does not duplicate rows.
            storeVaultTemplates.Clear();
            foreach (Connection template in settings.VaultTemplates)
            {
                this.AddTemplate(template, out TreeIter iter);
            }
        }

        private void SetControlStates()
        {
            // If no current data source exists, the null-conditional falls back to false and both
            // frames are hidden.
            framePermissions.Visible = ConnectionManager.DataSource?.IsSystemSettingsPermissionsSupported ?? false;
            frameTemplates.Visible = ConnectionManager.DataSource?.IsRootTemplatesSupported ?? false;

            // The role notebook is hidden for Never and Deny. The permission editors are enabled
            // only for Custom, so for any other override they are visible but read-only.
            notebookRole.Visible = (this.CurrentOverrideMode != SecurityRoleOverride.Never && this.CurrentOverrideMode != SecurityRoleOverride.Deny);

            foreach (var permissionEditor in this.permissionEditors)
            {
                permissionEditor.Sensitive = (this.CurrentOverrideMode == SecurityRoleOverride.Custom);
            }

            // Editing needs exactly one selected template: at least one selected Connection and no
            // more than one selected row. Deleting needs one or more.
            this.butEditTemplate.Sensitive = !ArrayUtils.IsNullOrEmpty(SelectedTemplates) && tvVaultTemplates.Selection.CountSelectedRows() <= 1;
            this.butDeleteTemplate.Sensitive = !ArrayUtils.IsNullOrEmpty(SelectedTemplates);
        }

        private void OnAddTemplate(object sender, EventArgs args)
        {
            // The new template enters the store only if the editor returns OK; cancelling discards
            // it.
            Connection newTemplate = ConnectionManager.CreateConnectionInstance(ConnectionType.EntryTemplate, false);
            ConnectionEditorParameters parameters = new ConnectionEditorParameters
            {
                Connection = newTemplate,
                ConnectionEditMode = ConnectionEditMode.Template
            };

            if (ActionManager.ShowConnectionEditor(parameters) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            this.AddTemplate(newTemplate, out TreeIter iter);

            this.tvVaultTemplates.Selection.UnselectAll();
            // The new row's store iter is converted to a sorted iter because the selection works
            // on the sorted view.
            this.tvVaultTemplates.Selection.SelectIter(this.sortStoreVaultTemplates.ConvertChildIterToIter(iter));

            SetControlStates();
        }

        private void OnDeleteTemplate(object sender, EventArgs args)
        {
            if (ArrayUtils.IsNullOrEmpty(SelectedTemplates))
                return;

            // Nothing is removed unless the user answers Yes.
            if (UIManager.ShowYesNoQuestionMessage(MsgResources.DoYouReallyWantToDeleteTheSelectedTemplates) != System.Windows.Forms.DialogResult.Yes)
                return;

            List<TreePath> paths = new List<TreePath>();
            this.tvVaultTemplates.Selection.SelectedForeach((treeModel, path, treeIter) =>
            {
                // Paths are copied so they stay usable after the callback returns.
                paths.Add(path.Copy());
            });

            // Removing rows from the last path to the first keeps the paths of rows not yet
            // removed pointing at the same rows.
            paths.Reverse();

            foreach (var path in paths)
            {
                TreeIter iter = new TreeIter();
                if (this.sortStoreVaultTemplates.GetIter(out iter, path))
                {
                    // The sorted iter is converted to a store iter, because rows can only be
                    // removed from the store.
                    TreeIter iter2 = this.sortStoreVaultTemplates.ConvertIterToChildIter(iter);
                    this.storeVaultTemplates.Remove(ref iter2);
                }
            }

            SetControlStates();
        }

        private void OnEditTemplate(object sender, EventArgs args)
        {
            if (ArrayUtils.IsNullOrEmpty(SelectedTemplates) || this.tvVaultTemplates.Selection.CountSelectedRows() > 1)
                return;

            // The editor changes this Connection object in place; the store row is refreshed
            // afterwards.
            Connection editTemplate = SelectedTemplates[0];
            if (editTemplate == null)
                return;

            ConnectionEditorParameters parameters = new ConnectionEditorParameters();
            parameters.Connection = editTemplate;
            parameters.ConnectionEditMode = ConnectionEditMode.Template;

            if (ActionManager.ShowConnectionEditor(parameters) != System.Windows.Forms.DialogResult.OK)
                return;

            this.storeVaultTemplates.Foreach((model, path, iter) =>
             {
                 Connection template = model.GetValue(iter, MODEL_ITEM_COLUMN_ID) as Connection;
                 if (template == null)
                     return false;

                 // Rows are matched by the string form of ID, so the row holding this template is
                 // found even if its Connection instance differs.
                 if (template.ID.ToString() != editTemplate.ID.ToString())
                     return false;

                 model.SetValue(iter, MODEL_NAME_COLUMN_ID, editTemplate.TemplateName);
                 model.SetValue(iter, MODEL_DESCRIPTION_COLUMN_ID, editTemplate.Template.Description);
                 model.SetValue(iter, MODEL_ITEM_COLUMN_ID, editTemplate);

                 // Returning true stops Foreach at the first matching row.
                 return true;
             });

            SetControlStates();
        }

        /// <summary>
        /// Changing the override shows or hides the role notebook and enables or disables the
        /// permission editors.
        /// </summary>
        private void OnSecurityRoleOverrideChanged(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnVaultTemplatesSelectionChanged(object sender, EventArgs args)
        {
            // Recomputes whether the Edit and Delete buttons are enabled for the new selection.
            this.SetControlStates();
        }
    }
}
