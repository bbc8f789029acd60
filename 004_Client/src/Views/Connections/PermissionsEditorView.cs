/*
 * Edits a single security right, either in the vault-level data source settings or on one
 * connection. A combo box picks how the right is overridden, and the List choice takes a set of
 * role and user names from a browser window, a batch merge or the clipboard. A LoadPermission
 * overload must run first: it clones the source, fills the combo from the stored permission and
 * sets the labels. The loading flag keeps the role browser from opening automatically while the
 * combo is being filled. The matching Save overload later writes the current choice back as a
 * PermissionSecurityRoleInfo, and SetControlStates reruns after each change so only the controls
 * that apply to the chosen override are shown.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System;

namespace Client.Views.Connections
{
    using DataSourceSettings = Daldevel.RemoteDesktopManager.Business.DataSourceSettings;

    public class PermissionsEditorView : Gtk.Grid
    {
        /// <summary>
        /// Model column that holds each combo row's SecurityRoleOverride value; column 0 holds the
        /// display text that SetDefaultLabel rewrites.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;

        [Gtk.Builder.Object] private readonly Gtk.Label lblPermissionName;
        [Gtk.Builder.Object] private readonly Gtk.Label lblRolesUsers;
        [Gtk.Builder.Object] private readonly Gtk.Label lblDefaultValues;
        [Gtk.Builder.Object] private readonly Gtk.ComboBox cbSecurityRoleOverride;
        [Gtk.Builder.Object] private readonly Gtk.Button butBrowseUser;
        [Gtk.Builder.Object] private readonly Gtk.Button butCopy;
        [Gtk.Builder.Object] private readonly Gtk.Button butApply;
        [Gtk.Builder.Object] private readonly Gtk.ListStore securityRoleStore;

        private SecurityRoleRight right;
        /// <summary>
        /// Clones taken by the LoadPermission overloads, one per overload. Which of them is set
        /// decides IsTopInheritedSource and whether an inherited value is worked out.
        /// </summary>
        private Connection clonedConnection;
        private DataSourceSettings clonedDataSourceSettings;
        /// <summary>
        /// True only inside BatchEdit, so OnSecurityRoleChanged does not open the role browser for
        /// a List selection made in code while roles may still be empty.
        /// </summary>
        private bool isBatch;
        /// <summary>
        /// Passed through to SecurityRoleManager.GetInheritedAccessInfo when the inherited value is
        /// computed.
        /// </summary>
        private bool isNewEntry;
        /// <summary>
        /// True while a LoadPermission overload runs; OnSecurityRoleChanged then only updates
        /// control states.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Role and user names for the List override. It may be null, and Save treats null like an
        /// empty list.
        /// </summary>
        private string[] roles;
        private SecurityRoleOverride securityRoleOverride;

        public PermissionsEditorView() : this(Helpers.BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// Read only by LoadPermission: when this is false, Everyone is left out of the combo, so
        /// set it before loading.
        /// </summary>
        public bool AllowEveryone { get; set; } = true;
        /// <summary>
        /// Same for Nobody, which is left out of the combo unless this is set to true before
        /// loading.
        /// </summary>
        public bool AllowNever { get; set; }

        /// <summary>
        /// Wraps the builder's MainWidget, binds the [Gtk.Builder.Object] fields and handlers
        /// through Autoconnect, then translates the UI text.
        /// </summary>
        private PermissionsEditorView(Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            Helpers.BuilderHelper.Translate(this);
        }

        public SecurityRoleRight RoleRight
        {
            get
            {
                return this.right;
            }

            // Setting the right also relabels the editor with the right's localized name.
            set
            {
                this.right = value;
                this.lblPermissionName.Text = LocalizationManager.GetEnumText(value);
            }
        }

        /// <summary>
        /// True when there is nothing to inherit from. That holds always for data source settings,
        /// and for a folder connection only when a data source is set and reports no support for
        /// system settings permissions. A null DataSource yields ?? true, so the negation is false
        /// and the folder is treated as inheriting.
        /// </summary>
        private bool IsTopInheritedSource
        {
            get
            {
                if (this.clonedDataSourceSettings != null)
                {
                    return true;
                }

                return this.clonedConnection != null && this.clonedConnection.ConnectionType == ConnectionType.Folder && !(ConnectionManager.DataSource?.IsSystemSettingsPermissionsSupported ?? true);
            }
        }

        /// <summary>
        /// Reads the value column of the active combo row and falls back to Inherit when no row is
        /// active, for example before the combo has been filled.
        /// </summary>
        private SecurityRoleOverride CurrentOverride
        {
            get
            {
                if (this.cbSecurityRoleOverride.GetActiveIter(out var iter))
                {
                    return (SecurityRoleOverride)this.cbSecurityRoleOverride.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE);
                }

                return SecurityRoleOverride.Inherit;
            }
        }

        /// <summary>
        /// Refuses a List override with no roles while the editor is sensitive, showing the message
        /// with the right's name. Any other choice, a non-empty list or an insensitive editor goes
        /// straight to SavePermission. Example: List with roles null and Sensitive true returns
        /// false.
        /// </summary>
        public bool Save(DataSourceSettings dataSourceSettings)
        {
            if (this.CurrentOverride != SecurityRoleOverride.List || !ArrayUtils.IsNullOrEmpty(this.roles) || !this.Sensitive)
            {
                return this.SavePermission(dataSourceSettings);
            }

            UIManager.ShowValidationMessage($"{MsgResources.SelectRoleOrUserForCustomSecurity} [{LocalizationManager.GetEnumText(this.RoleRight)}]");
            return false;
        }

        /// <summary>
        /// Same check as the data source overload, but the result is written into the connection's
        /// security.
        /// </summary>
        public bool Save(Connection connection)
        {
            if (this.CurrentOverride != SecurityRoleOverride.List || !ArrayUtils.IsNullOrEmpty(this.roles) || !this.Sensitive)
            {
                return this.SavePermission(connection);
            }

            UIManager.ShowValidationMessage($"{MsgResources.SelectRoleOrUserForCustomSecurity} [{LocalizationManager.GetEnumText(this.RoleRight)}]");
            return false;
        }

        /// <summary>
        /// Returns false only for a null target. Otherwise it stores the right, the current roles
        /// array and the combo's override as the vault permission.
        /// </summary>
        private bool SavePermission(DataSourceSettings dataSourceSettings)
        {
            if (dataSourceSettings == null)
            {
                return false;
            }

            PermissionSecurityRoleInfo permissions = new PermissionSecurityRoleInfo(this.RoleRight)
            {
                Roles = this.roles,
                Override = this.CurrentOverride
            };
            
            dataSourceSettings.SetVaultPermissions(permissions);
            return true;
        }

        /// <summary>
        /// Also called by SetControlStates on the cloned connection, so the inherited lookup sees
        /// the choice currently shown.
        /// </summary>
        private bool SavePermission(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            PermissionSecurityRoleInfo permissions = new PermissionSecurityRoleInfo(this.RoleRight)
            {
                Roles = this.roles,
                Override = this.CurrentOverride
            };

            connection.Security.SetPermissions(permissions);
            return true;
        }

        /// <summary>
        /// Switches the editor to the List override and adds batchRoles to the roles already held;
        /// a null or empty batch changes nothing.
        /// </summary>
        public void BatchEdit(string[] batchRoles)
        {
            if (ArrayUtils.IsNullOrEmpty(batchRoles))
            {
                return;
            }

            this.isBatch = true;

            // Walks the combo's rows to find and activate the List entry. If no row carries List,
            // the active entry stays as it was.
            if (this.securityRoleStore.GetIterFirst(out var firstIter))
            {
                do
                {
                    SecurityRoleOverride currentSecurityRoleOverride = (SecurityRoleOverride)this.securityRoleStore.GetValue(firstIter, COMBOBOX_COLUMN_VALUE);
                    if (currentSecurityRoleOverride == SecurityRoleOverride.List)
                    {
                        this.cbSecurityRoleOverride.SetActiveIter(firstIter);
                        break;
                    }
                } while (this.securityRoleStore.IterNext(ref firstIter));
            }

            // The batch is merged with the existing names rather than replacing them.
            this.roles = ArrayUtils.Merge(this.roles, batchRoles);
            this.RefreshRoleLabel();

            this.SetControlStates();
            this.isBatch = false;
        }

        /// <summary>
        /// Fills the editor from the data source's stored permission for RoleRight. Administrators
        /// is never offered, and Everyone and Nobody follow AllowEveryone and AllowNever. The
        /// finally block clears loading even on the early return or an exception.
        /// </summary>
        public void LoadPermission(DataSourceSettings dataSourceSettings, bool isNewEntryValue)
        {
            this.loading = true;
            this.isNewEntry = isNewEntryValue;

            try
            {
                List<SecurityRoleOverride> excludedOverrides = new List<SecurityRoleOverride> { SecurityRoleOverride.Administrators };

                if (!this.AllowEveryone)
                {
                    excludedOverrides.Add(SecurityRoleOverride.Everyone);
                }

                if (!this.AllowNever)
                {
                    excludedOverrides.Add(SecurityRoleOverride.Nobody);
                }
                
                this.clonedDataSourceSettings = dataSourceSettings.Clone();
                this.lblPermissionName.Text = LocalizationManager.GetEnumText(this.RoleRight);

                PermissionSecurityRoleInfo permission = dataSourceSettings.GetVaultPermissions(this.RoleRight);

                // With no stored permission the method returns here, before roles, the combo and
                // the role label are touched.
                if (permission == null)
                {
                    return;
                }
                this.roles = permission.Roles;
            
                this.RefreshRoleLabel();
                
                // While filling the combo it selects the row whose value equals the stored
                // override and leaves out the excluded values.
                Helpers.EnumHelper.PopulateLocalized(this.cbSecurityRoleOverride, value =>
                {
                    return value == permission.Override;
                }, excludedOverrides.ToArray());

                // Runs after the combo is filled, since it rewrites the text of the model's first
                // row.
                this.SetDefaultLabel();
                this.SetControlStates();
            }
            finally
            {
                this.loading = false;
            }
        }

        /// <summary>
        /// Same steps as the data source overload, but it clones the connection for later
        /// inherited-value lookups and ends the permission label with a colon.
        /// </summary>
        public void LoadPermission(Connection connection, bool isNewEntryValue)
        {
            this.loading = true;
            this.isNewEntry = isNewEntryValue;

            try
            {
                List<SecurityRoleOverride> excludedOverrides = new List<SecurityRoleOverride> { SecurityRoleOverride.Administrators };

                if (!this.AllowEveryone)
                {
                    excludedOverrides.Add(SecurityRoleOverride.Everyone);
                }

                if (!this.AllowNever)
                {
                    excludedOverrides.Add(SecurityRoleOverride.Nobody);
                }

                this.clonedConnection = connection.Clone(true, false);
                this.lblPermissionName.Text = LocalizationService.GetEnumText(this.RoleRight) + ":";
                
                PermissionSecurityRoleInfo permission = connection.Security.GetPermissions(this.RoleRight);

                if (permission == null)
                {
                    return;
                }

                this.roles = permission.Roles;

                this.RefreshRoleLabel();

                Helpers.EnumHelper.PopulateLocalized(this.cbSecurityRoleOverride, value =>
                {
                    return value == permission.Override;
                }, excludedOverrides.ToArray());

                this.SetDefaultLabel();
                this.SetControlStates();
            }
            finally
            {
                this.loading = false;
            }
        }

        private void RefreshRoleLabel()
        {
            // Works on a copy of the array; a null roles array is shown as an empty list.
            this.lblRolesUsers.Text = SecurityRoleManager.FormatRoles((this.roles ?? Array.Empty<string>()).Clone() as string[]);
        }

        /// <summary>
        /// Replaces the display text of the combo's first row. At the top of the inheritance chain
        /// the row shows the built-in default, e.g. "Default (Allowed)" when GetDefaultValue
        /// returns true; otherwise it reads Inherited.
        /// </summary>
        private void SetDefaultLabel()
        {
            string description;

            if (this.IsTopInheritedSource)
            {
                // We are the top most security, take the default value
                description = SecurityRoleManager.GetDefaultValue(this.RoleRight) ? BusinessResources.SecurityRoleOverride_Allowed : BusinessResources.SecurityRoleOverride_Disallowed;
                description = $"{BusinessResources.SecurityRoleOverride_Default} ({description})";
            }
            else
            {
                description = BusinessResources.SecurityRoleOverride_Inherited;
            }

            // The result of GetIterFirst is not checked, so this expects the model to hold at
            // least one row.
            this.cbSecurityRoleOverride.Model.GetIterFirst(out var firstIter);
            this.cbSecurityRoleOverride.Model.SetValue(firstIter, 0, description);
        }

        /// <summary>
        /// Browse, Apply and the roles label are visible only for List, and Copy only when List
        /// also has at least one role. For Inherit below the top of the chain with a connection
        /// loaded, the default-values label shows GetInheritedAccessInfo's text with the parent as
        /// tooltip. In every other case that label is emptied.
        /// </summary>
        private void SetControlStates()
        {
            SecurityRoleOverride currentRoleOverride = this.CurrentOverride;

            this.butBrowseUser.Visible = currentRoleOverride == SecurityRoleOverride.List;
            this.lblDefaultValues.Visible = currentRoleOverride == SecurityRoleOverride.Inherit && !this.IsTopInheritedSource;

            if (currentRoleOverride == SecurityRoleOverride.Inherit && !this.IsTopInheritedSource && this.clonedConnection != null)
            {
                if (this.clonedConnection != null)
                {
                    // Writes the current choice into the clone first, so the inherited lookup runs
                    // against Inherit rather than the stored override.
                    SavePermission(this.clonedConnection);
                }

                InheritedRoleInfo roleInfo = SecurityRoleManager.GetInheritedAccessInfo(this.clonedConnection, this.RoleRight, this.isNewEntry);
                string inheritLabel = roleInfo.Text;

                this.lblDefaultValues.Text = inheritLabel;
                this.lblDefaultValues.TooltipText = roleInfo.Parent;
            }
            else
            {
                this.lblDefaultValues.Text = string.Empty;
                this.lblDefaultValues.TooltipText = string.Empty;
            }

            this.butCopy.Visible = currentRoleOverride == SecurityRoleOverride.List && !ArrayUtils.IsNullOrEmpty(this.roles);
            this.butApply.Visible = currentRoleOverride == SecurityRoleOverride.List;
            this.lblRolesUsers.Visible = currentRoleOverride == SecurityRoleOverride.List;
        }

        /// <summary>
        /// Control states update even while loading, and only the automatic browser is skipped
        /// then. Choosing List with no roles outside a batch opens the browser by clicking the
        /// Browse button in code.
        /// </summary>
        private void OnSecurityRoleChanged(object sender, EventArgs args)
        {
            this.SetControlStates();

            if (this.loading)
            {
                return;
            }

            if (this.CurrentOverride == SecurityRoleOverride.List && ArrayUtils.IsNullOrEmpty(this.roles) && !this.isBatch)
            {
                this.butBrowseUser.Click();
            }
        }

        /// <summary>
        /// Opens the role browser with the current roles preselected. Roles are replaced only when
        /// the dialog ends with Ok, and the window is destroyed in the finally block even if Run
        /// throws.
        /// </summary>
        private void OnBrowseUser(object sender, EventArgs args)
        {
            Windows.SecurityRoleBrowserWindow browser = new Windows.SecurityRoleBrowserWindow(SecurityManager.DefaultManager, null);
            browser.LoadUserRolesToSelection(this.roles);
            try
            {
                if (browser.Run() == (int) Gtk.ResponseType.Ok)
                {
                    this.roles = browser.Roles;
                }
            }
            finally
            {
                browser.Destroy();
            }

            this.RefreshRoleLabel();
            this.SetControlStates();
        }

        /// <summary>
        /// Content that is empty or fails IsContentUserRole shows an error and leaves roles
        /// unchanged. Otherwise roles are replaced by splitting on commas, the format OnCopy
        /// writes, so "Admins,Ops" becomes two names.
        /// </summary>
        private void OnApply(object sender, EventArgs args)
        {
            string clipboardContent = ClipboardManager.GetText();

            if (string.IsNullOrEmpty(clipboardContent) || !ClipboardManager.IsContentUserRole(clipboardContent))
            {
                UIManager.ShowErrorMessage(MsgResources.TheClipboardContentIsNotCompatible);
                return;
            }

            this.roles = clipboardContent.Split(',');
            this.RefreshRoleLabel();
            this.SetControlStates();
        }

        /// <summary>
        /// Copies the roles as one comma-separated string. Nothing is copied when roles is null,
        /// and an empty array copies an empty string.
        /// </summary>
        private void OnCopy(object sender, EventArgs args)
        {
            if (this.roles == null)
            {
                return;
            }
            ClipboardManager.SetText(string.Join(",", this.roles));
        }
    }
}
