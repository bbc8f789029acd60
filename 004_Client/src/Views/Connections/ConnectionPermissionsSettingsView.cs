/*
 * Builds and runs a GTK page that edits a connection's security: the role override mode, one
 * permission editor per right grouped into tabs, an optional security group, and, for the root
 * entry, data source rights. The constructor binds the builder widgets, fills the override combo,
 * creates the editors, decides what is visible and editable, loads current permissions, and
 * finally records which controls were really usable in the canPress flags. Save and the event
 * handlers read only those flags, so a control that was hidden or disabled at construction is
 * never written back. The batch grant button runs a dialog, switches the override to Active and
 * applies the chosen roles to the matching editors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Client.Views.Connections
{
	public class ConnectionPermissionsSettingsView : BaseConnectionSettingsView
	{
		/// <summary>
		/// Carries the rights and roles picked in the batch grant dialog; both stay null when the
		/// dialog is not confirmed, which ApplyBatchPermissionEdit treats as nothing to do.
		/// </summary>
		private class BatchPermissionEdit
		{
			public SecurityRoleRight[] Rights { get; set; }

			public string[] Roles { get; set; }
		}

		/// <summary>
		/// Pairs the name of a security group inherited from an ancestor with that ancestor's own
		/// name; each instance becomes one row of securityGroupInheritedStore, group name in column
		/// 0.
		/// </summary>
		private class SecurityInfo
		{
			public string GroupName { get; set; }
			public string SecurityGroupName { get; set; }

			public SecurityInfo (string securityGroupName, string groupName)
			{
				this.SecurityGroupName = securityGroupName;
				this.GroupName = groupName;
			}
		}

#pragma warning disable 0169, 0649
		/// <summary>
		/// Builder.Autoconnect sets these fields by name, which is why the never-assigned warnings
		/// are silenced around them.
		/// </summary>
		[Gtk.Builder.Object]
		private Gtk.ComboBox cbSecurityGroup;
		[Gtk.Builder.Object]
		private Gtk.ComboBox cbSecurityRole;
		[Gtk.Builder.Object]
		private Gtk.Button butBatchGrantPermission;
		[Gtk.Builder.Object]
		private Gtk.Frame frameRoot;
		[Gtk.Builder.Object]
		private Gtk.Frame frameSecurityGroup;
		[Gtk.Builder.Object]
		private Gtk.Frame frameInheritedPermissions;
		[Gtk.Builder.Object]
		private Gtk.Box generalBox;
		[Gtk.Builder.Object]
		private Gtk.Box securityBox;
		[Gtk.Builder.Object]
		private Gtk.Box attachmentsBox;
		[Gtk.Builder.Object]
		private Gtk.Box handbookBox;
		[Gtk.Builder.Object]
		private Gtk.Box moreBox;
		[Gtk.Builder.Object]
		private Gtk.Box rootBox;
		[Gtk.Builder.Object]
		private Gtk.Notebook notebookRole;
		/// <summary>
		/// ApplyBatchPermissionEdit searches column 1 of this store for the Active override and
		/// hands the found iter to cbSecurityRole, so it has to be that combo's model.
		/// </summary>
		[Gtk.Builder.Object]
		private Gtk.ListStore securityRoleStore;
		/// <summary>
		/// Column 0 holds the group name and column 1 its Guid ID; SetGroupInfoValue and
		/// GetCurrentSecurityGroup both read column 1.
		/// </summary>
		[Gtk.Builder.Object]
		private Gtk.ListStore securityGroupStore;
		/// <summary>
		/// Column 0 is the ancestor group name, column 1 the inherited security group name.
		/// </summary>
		[Gtk.Builder.Object]
		private Gtk.ListStore securityGroupInheritedStore;
#pragma warning restore 0169, 0649

		private readonly Connection connection;
		/// <summary>
		/// Every per-right editor in creation order; FindPermissionEditor returns the first one
		/// with a matching right, so each right should be added only once.
		/// </summary>
		private readonly List<PermissionsEditorView> permissionEditors = new List<PermissionsEditorView>();
		/// <summary>
		/// Stays empty unless the root frame is shown, so Save has nothing to write for non-root
		/// entries.
		/// </summary>
		private readonly List<PermissionsDataSourceEditorView> dataSourcePermissionEditors = new List<PermissionsDataSourceEditorView>();
		/// <summary>
		/// Binding lists mirrored row for row in the GTK stores by the AddTo methods.
		/// </summary>
		private readonly SortableBindingList<GroupInfoEntity> groupInfos = new SortableBindingList<GroupInfoEntity>();
		private readonly SortableBindingList<SecurityInfo> securityInfos = new SortableBindingList<SecurityInfo>();
		private readonly bool isNew;
		private readonly bool isRoot;
		private readonly bool isGroup;
		private readonly ConnectionType connectionType;
		/// <summary>
		/// Set once by SetTrueStatesValues at the end of the constructor and false until then, so
		/// selection changes made while the view is being built are ignored by
		/// OnSecurityRoleChanged.
		/// </summary>
		private bool canPressSecurityRole;
		private bool canPressSecurityGroup;
		private bool canPressRoot;
		private bool canPressBatchGrantPermission;
		/// <summary>
		/// Copied from the view-password editor's sensitivity; when false, Save skips that editor
		/// so the stored permission is left unchanged.
		/// </summary>
		private bool canPressViewPassword;

		public ConnectionPermissionsSettingsView(Connection connection, bool isNew)
			: this(connection, isNew, Helpers.BuilderHelper.CreateBuilder("/opt/daldevel/RDM/Linux/RemoteDesktopManager/Core/Client/Views/Connections/ConnectionPermissionsSettingsView.cs"))
		{
		}

		ConnectionPermissionsSettingsView(Connection connection, bool isNew, Gtk.Builder builder)
			: base(builder.GetRawOwnedObject("MainWidget"))
		{
			// Must come first: every Builder.Object field is null until Autoconnect binds it.
			builder.Autoconnect(this);
			Helpers.BuilderHelper.Translate(this);
			this.connection = connection;
			this.isNew = isNew;
			this.connectionType = this.connection.ConnectionType;
			this.isRoot = this.connection.ConnectionType == ConnectionType.Root;
			this.isGroup = this.connection.ConnectionType == ConnectionType.Group;

			// Fills the override combo and selects the stored override, which GetCurrentOverride
			// on the next lines depends on.
			LoadSettings(connection);

			bool canEditSecurity = SecurityRoleManager.CanEditSecurity(connection);
			// An empty CreatedBy marks an entry not yet saved, which lets the view-password editor
			// be enabled below even without reveal rights.
			bool isNewConnection = string.IsNullOrEmpty(connection.CreatedBy);
			// True when the data entry has the VPS, Sessions or VMWare type; used only to keep the
			// Duplicate editor visible for URL entries.
			bool isDatasourceConnection = this.connection != null && (this.connection.DataEntry.HasType(DataEntryConnectionType.VPS) || this.connection.DataEntry.HasType(DataEntryConnectionType.Sessions) || this.connection.DataEntry.HasType(DataEntryConnectionType.VMWare));

			// Disable and Highlight hide the permission tabs from the start, matching what
			// OnSecurityRoleChanged does later.
			this.notebookRole.Visible = this.GetCurrentOverride() != SecurityRoleOverride.Disable && this.GetCurrentOverride() != SecurityRoleOverride.Highlight;
			this.cbSecurityRole.Sensitive = canEditSecurity;
			this.butBatchGrantPermission.Sensitive = canEditSecurity;

			//Main
			var genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.General_View;
			genEditor.AllowNever = true;
			this.generalBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			// The View Only right is offered only on group and root entries.
			genEditor.Visible = isGroup || isRoot;
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.General_ViewOnly;
			genEditor.AllowNever = true;
			this.generalBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.General_Edit;
			genEditor.AllowNever = true;
			this.generalBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.General_Delete;
			genEditor.AllowNever = true;
			this.generalBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.ConnectionRole_Connect;
			genEditor.AllowNever = true;
			this.generalBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			// Editable only when security can be edited and at least one holds: the user is an
			// administrator, may reveal this password, or the entry is new.
			genEditor.Sensitive = canEditSecurity && ((Daldevel.RemoteDesktopManager.Managers.SecurityManager.IsAdministrator || Daldevel.RemoteDesktopManager.Managers.SecurityManager.AllowRevealPassword(connection, false)) || isNewConnection);
			this.canPressViewPassword = genEditor.Sensitive;
			genEditor.RoleRight = SecurityRoleRight.PasswordRole_ViewPassword;
			genEditor.AllowNever = true;
			this.generalBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			// Hidden for GoToMeeting and LMIMeeting; a URL entry shows it only when it is a data
			// source entry, e.g. a URL with a VPS data entry shows it, a plain URL does not.
			genEditor.Visible = this.connection.ConnectionType != ConnectionType.GoToMeeting && this.connection.ConnectionType != ConnectionType.LMIMeeting && (!(this.connection.ConnectionType == ConnectionType.URL) || isDatasourceConnection);
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.ConnectionRole_Duplicate;
			genEditor.AllowNever = true;
			this.generalBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			//Security
			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = SecurityRoleRight.CredentialRole_ViewCredential;
			genEditor.AllowNever = true;
			this.securityBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = SecurityRoleRight.CredentialRole_EditCredential;
			genEditor.AllowNever = true;
			this.securityBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = SecurityRoleRight.CredentialRole_Delete;
			genEditor.AllowNever = true;
			this.securityBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			//Attachment
			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = SecurityRoleRight.AttachmentRole_ViewAttachment;
			genEditor.AllowNever = true;
			this.attachmentsBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = SecurityRoleRight.AttachmentRole_EditAttachment;
			genEditor.AllowNever = true;
			this.attachmentsBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			//Handbook
			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = SecurityRoleRight.HandbookRole_ViewHandbook;
			genEditor.AllowNever = true;
			this.handbookBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = SecurityRoleRight.HandbookRole_EditHandbook;
			genEditor.AllowNever = true;
			this.handbookBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			//More
			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			// Order and the launch profiles editor below share this test: both are hidden for
			// printers, LogMeIn and GoToMeeting meetings, sites and Zoho Assist sessions.
			genEditor.Visible = connectionType != ConnectionType.LPTPrinter &&
			                    connectionType != ConnectionType.TCPPrinter &&
			                    connectionType != ConnectionType.LogMeInMeeting &&
			                    connectionType != ConnectionType.Site &&
			                    connectionType != ConnectionType.ZohoAssistSession &&
			                    !(connectionType == ConnectionType.GoToMeeting);
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.ConnectionRole_Order;
			genEditor.AllowNever = true;
			this.moreBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.Visible = connectionType != ConnectionType.LPTPrinter &&
			                    connectionType != ConnectionType.TCPPrinter &&
			                    connectionType != ConnectionType.LogMeInMeeting &&
			                    connectionType != ConnectionType.Site &&
			                    connectionType != ConnectionType.ZohoAssistSession &&
			                    !(connectionType == ConnectionType.GoToMeeting);
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.ApplicationRole_EditLaunchProfiles;
			genEditor.AllowNever = true;
			this.moreBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			genEditor = new PermissionsEditorView();
			genEditor.Sensitive = canEditSecurity;
			genEditor.RoleRight = Daldevel.RemoteDesktopManager.SecurityRoleRight.ApplicationRole_EditLogging;
			genEditor.AllowNever = true;
			this.moreBox.Add(genEditor);
			this.permissionEditors.Add(genEditor);

			//Data source permissions UI
			var securityGroupSensitive = this.connection.SecurityGroup != Guid.Empty;

			// Shown for non-root entries when the data source supports security and either legacy
			// security is on or a group is already set; e.g. with legacy off and SecurityGroup
			// empty the frame stays hidden, so a group cannot be newly assigned here.
			var securityGroupVisible = !isRoot && ConnectionManager.DataSource.IsSecuritySupported && (ConnectionManager.DataSourceSettings.UseLegacySecurity || securityGroupSensitive);
			this.frameSecurityGroup.Visible = securityGroupVisible;
			this.frameSecurityGroup.Sensitive = canEditSecurity;
			// Disabled in multiple edit mode and for private entries, which makes
			// canPressSecurityGroup false and keeps Save from touching the group.
			this.cbSecurityGroup.Sensitive = ConnectionManager.DataSource.IsSecuritySupported && ConnectionEditMode != ConnectionEditMode.Multiple && !this.connection.IsPrivate;

			if (this.frameSecurityGroup.Visible)
			{
				// FillLists adds to the binding lists, then LoadLists clears them and re-adds from
				// the array copies while also appending to the stores; the ToArray copies are
				// needed because the clear would otherwise empty the source.
				this.FillLists(this.securityInfos, this.groupInfos);
				this.LoadLists(this.securityInfos.ToArray(), this.groupInfos.ToArray());
				this.SetGroupInfoValue();
			}

			//Datasource root
			this.frameRoot.Visible = isRoot && ConnectionManager.DataSource.Security != null && ConnectionManager.DataSource.Security.IsSupported;

			if (this.frameRoot.Visible)
			{
				// Each data source editor is bound to the connection here, which is why its Save
				// takes no argument.
				var dataSourceEditor = new PermissionsDataSourceEditorView(connection, SecurityRoleDataSourceRight.ManageFolder);
				this.rootBox.Add(dataSourceEditor);
				this.dataSourcePermissionEditors.Add(dataSourceEditor);

				dataSourceEditor = new PermissionsDataSourceEditorView(connection, SecurityRoleDataSourceRight.ManageUser);
				this.rootBox.Add(dataSourceEditor);
				this.dataSourcePermissionEditors.Add(dataSourceEditor);
			}
			// Loaded after all editors exist; isNew is passed on to each.
			foreach (var permission in this.permissionEditors)
			{
				permission.LoadPermission(connection, this.isNew);
			}
			// Must run last, after every Visible and Sensitive value above is final, since the
			// flags are taken from that state.
			this.SetTrueStatesValues();
		}

		/// <summary>
		/// Writes in order: override, per-right editors, data source editors, security group. It
		/// returns false at the first editor that fails, with anything already written to the
		/// connection left in place.
		/// </summary>
		public override bool Save()
		{
			if (this.canPressSecurityRole)
			{
				// The override is stored before the editors run, so it is saved even if a later
				// editor fails.
				this.connection.Security.RoleOverride = this.GetCurrentOverride();

				foreach (var securityEditor in this.permissionEditors)
				{
					if (securityEditor.RoleRight == SecurityRoleRight.PasswordRole_ViewPassword && !this.canPressViewPassword)
					{
						continue;
					}
					if (!securityEditor.Save(this.connection))
					{
						return false;
					}
				}
			}

			if (this.canPressRoot)
			{
				foreach (var securityEditor in this.dataSourcePermissionEditors)
				{
					if (!securityEditor.Save())
					{
						return false;
					}
				}
			}

			if (this.canPressSecurityGroup)
			{
				// Falls back to the stored group when nothing is selected, so an unmatched group
				// ID is kept as is.
				this.connection.SecurityGroup = this.GetCurrentSecurityGroup();
			}

			return true;
		}

		/// <summary>
		/// Does nothing on a null batch or empty rights or roles, which covers a cancelled dialog.
		/// Otherwise it first selects the Active override row so the edited permissions apply, then
		/// hands the roles to the editor for each right; rights with no editor are skipped.
		/// </summary>
		private void ApplyBatchPermissionEdit(BatchPermissionEdit batch)
		{
			if (batch == null || ArrayUtils.IsNullOrEmpty(batch.Rights) || ArrayUtils.IsNullOrEmpty(batch.Roles))
			{
				return;
			}

			if (this.GetCurrentOverride() != SecurityRoleOverride.Active)
			{
				Gtk.TreeIter iter;
				if (this.securityRoleStore.GetIterFirst(out iter))
				{
					do
					{
						var override_ = (SecurityRoleOverride)this.securityRoleStore.GetValue(iter, 1);
						if (override_ == SecurityRoleOverride.Active)
						{
							this.cbSecurityRole.SetActiveIter(iter);
							break;
						}
					} while (securityRoleStore.IterNext(ref iter));
				}
			}

			foreach (var right in batch.Rights)
			{
				var editor = FindPermissionEditor(right);
				editor?.BatchEdit(batch.Roles);
			}
		}

		/// <summary>
		/// Inactive is always left out of the combo and Disable is also left out for the root
		/// entry; the predicate selects the row equal to the stored RoleOverride.
		/// </summary>
		private void LoadSettings(Connection connection)
		{
			List<SecurityRoleOverride> excludes = new List<SecurityRoleOverride>();
			excludes.Add(SecurityRoleOverride.Inactive);
			if (this.isRoot)
			{
				excludes.Add(SecurityRoleOverride.Disable);
			}

			Helpers.EnumHelper.PopulateLocalized(this.cbSecurityRole, value => value == connection.Security.RoleOverride, excludes.ToArray(), null);

			string inheritedOverrideText;

			// The != true comparison counts a null data source as unsupported; e.g. a null data
			// source on the root entry gets the Default enum text, any non-root entry gets the
			// Inherited label.
			if (ConnectionManager.DataSource?.IsSystemSettingsPermissionsSupported != true && this.isRoot)
			{
				inheritedOverrideText = LocalizationManager.GetEnumText(SecurityRoleOverride.Default);
			}
			else
			{
				inheritedOverrideText = UIResources.lblInherited;
			}

			Gtk.TreeIter rootIter;
			// The first row's label is replaced unconditionally, whatever override that row holds.
			this.cbSecurityRole.Model.GetIterFirst(out rootIter);
			this.cbSecurityRole.Model.SetValue(rootIter, 0, inheritedOverrideText);
		}

		/// <summary>
		/// Linear search returning the first editor for the right, or null when none was created.
		/// </summary>
		private PermissionsEditorView FindPermissionEditor(SecurityRoleRight right)
		{
			foreach (var editor in this.permissionEditors)
			{
				if (editor.RoleRight == right)
				{
					return editor;
				}
			}

			return null;
		}

		/// <summary>
		/// The return value of GetActiveIter is not checked, so callers expect LoadSettings to have
		/// selected a row; column 1 holds the enum value.
		/// </summary>
		private SecurityRoleOverride GetCurrentOverride()
		{
			Gtk.TreeIter iter;
			this.cbSecurityRole.GetActiveIter(out iter);
			return (SecurityRoleOverride)this.cbSecurityRole.Model.GetValue(iter, 1);
		}

		#region UI events

		/// <summary>
		/// Default and Inactive show the tabs read-only, Active makes them editable, Highlight and
		/// Disable hide them; the sensitivity of each tab box follows these cases.
		/// </summary>
		private void OnSecurityRoleChanged(object sender, EventArgs args)
		{
			if (this.canPressSecurityRole)
			{
				if (this.GetCurrentOverride() == SecurityRoleOverride.Default || this.GetCurrentOverride() == SecurityRoleOverride.Inactive)
				{
					this.notebookRole.Visible = true;
					this.generalBox.Sensitive = false;
					this.securityBox.Sensitive = false;
					this.attachmentsBox.Sensitive = false;
					this.handbookBox.Sensitive = false;
					this.moreBox.Sensitive = false;
				}
				else if (this.GetCurrentOverride() == SecurityRoleOverride.Active)
				{
					this.notebookRole.Visible = true;
					this.generalBox.Sensitive = true;
					this.securityBox.Sensitive = true;
					this.attachmentsBox.Sensitive = true;
					this.handbookBox.Sensitive = true;
					this.moreBox.Sensitive = true;
				}
				else if (this.GetCurrentOverride() == SecurityRoleOverride.Highlight || this.GetCurrentOverride() == SecurityRoleOverride.Disable)

				{
					this.notebookRole.Visible = false;
				}
			}
		}

		#endregion

		#region Security group override

		/// <summary>
		/// Keeps the binding list and the store in step so list index and store row match.
		/// </summary>
		private void AddToSecurityInfoList(SecurityInfo item)
		{
			this.securityInfos.Add(item);
			this.securityGroupInheritedStore.AppendValues(item.GroupName, item.SecurityGroupName);
		}

		private void AddToGroupInfoList(GroupInfoEntity item)
		{
			this.groupInfos.Add(item);
			this.securityGroupStore.AppendValues(item.Name, item.ID);
		}

		/// <summary>
		/// Clears each store and its list before refilling; a null array leaves that pair empty.
		/// </summary>
		private void LoadLists(SecurityInfo[] securityGroupInfoListItems, GroupInfoEntity[] groupInfoListItems)
		{
			if (this.securityInfos == null)
			{
				return;
			}

			this.securityGroupInheritedStore.Clear();
			this.securityInfos.Clear();

			if (securityGroupInfoListItems != null)
			{
				securityGroupInfoListItems.ForEach(this.AddToSecurityInfoList);
			}

			if (this.groupInfos == null)
			{
				return;
			}

			this.securityGroupStore.Clear();
			this.groupInfos.Clear();

			if (groupInfoListItems != null)
			{
				groupInfoListItems.ForEach(this.AddToGroupInfoList);
			}
		}

		/// <summary>
		/// Inherited group info goes in first, then all groups sorted by name with a None row of
		/// Guid.Empty prepended at index 0, so choosing it clears the entry's group.
		/// </summary>
		private void FillLists(SortableBindingList<SecurityInfo> sourceSecurityInfos, SortableBindingList<GroupInfoEntity> sourceGroupInfos)
		{
			var securityInfos = this.GetSecurityGroupNameDetails();
			if (securityInfos == null)
			{
				securityInfos = new SecurityInfo[0];
			}

			foreach (var securityInfoItem in securityInfos)
			{
				sourceSecurityInfos.Add(securityInfoItem);
			}

			var sourceSecurityGroupInfos = GroupInfoManager.GetAllGroupInfos().OrderBy(info => info.Name).ToList();
			GroupInfoEntity none = new GroupInfoEntity { ID = Guid.Empty, Name = "---" + UIResources.lblNone + "---" };
			sourceSecurityGroupInfos.Insert(0, none);

			foreach (var securityGroupInfo in sourceSecurityGroupInfos)
			{
				sourceGroupInfos.Add(securityGroupInfo);
			}
		}

		private void SetGroupInfoValue()
		{
			Gtk.TreeIter iter;
			// An entry without a group matches the None row, since both hold Guid.Empty.
			if (this.securityGroupStore.GetIterFirst(out iter))
			{
				do
				{
					// Column 1 holds the group ID. When no row matches, nothing is selected and
					// GetCurrentSecurityGroup keeps the stored group.
					var groupInfo = (Guid)this.securityGroupStore.GetValue(iter, 1);
					if (groupInfo == this.connection.SecurityGroup)
					{
						this.cbSecurityGroup.SetActiveIter(iter);
						break;
					}
				} while (this.securityGroupStore.IterNext(ref iter));
			}
		}

		/// <summary>
		/// Returns null only when there is no connection; FillLists replaces that with an empty
		/// array. Only inherited groups whose SecurityGroup is set and marked as inherited produce
		/// a row, the name being resolved against all known groups.
		/// </summary>
		private SecurityInfo[] GetSecurityGroupNameDetails()
		{
			if (this.connection == null)
			{
				return null;
			}

			var allSecurityGroups = GroupInfoManager.GetAllGroupInfos();
			var inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(this.connection, true);

			var ret = new List<SecurityInfo>();

			foreach (var group in inheritedGroups)
			{
				if (group.SecurityGroup != Guid.Empty)
				{
					if (group.SecurityGroupInherited)
					{
						ret.Add(new SecurityInfo(SecurityManager.GetSecurityGroupName(group.SecurityGroup, allSecurityGroups), group.ToString()));
					}
				}
			}

			return ret.ToArray();
		}

		/// <summary>
		/// Returns the ID of the selected row, which is Guid.Empty for the None row.
		/// </summary>
		private Guid GetCurrentSecurityGroup()
		{
			Gtk.TreeIter iter;
			if (!this.cbSecurityGroup.GetActiveIter(out iter))
			{
				return this.connection.SecurityGroup;
			}
			return (Guid)this.cbSecurityGroup.Model.GetValue(iter, 1);
		}

		#endregion

		/// <summary>
		/// The security group flag needs both the frame and its combo usable; each flag combines
		/// Sensitive with Visible.
		/// </summary>
		private void SetTrueStatesValues()
		{
			this.canPressSecurityRole = this.cbSecurityRole.Sensitive && this.cbSecurityRole.Visible;
			this.canPressSecurityGroup = this.frameSecurityGroup.Sensitive && this.frameSecurityGroup.Visible && this.cbSecurityGroup.Sensitive;
			this.canPressRoot = this.frameRoot.Sensitive && this.frameRoot.Visible;
			this.canPressBatchGrantPermission = this.butBatchGrantPermission.Sensitive && this.butBatchGrantPermission.Visible;
		}

		/// <summary>
		/// Only the one response code checked here copies the dialog's rights and roles; any other
		/// response leaves them null, so ApplyBatchPermissionEdit returns without change.
		/// </summary>
		private void OnBatchGrantPermission(object sender, EventArgs args)
		{
			if (this.canPressBatchGrantPermission)
			{
				BatchPermissionEdit batch = new BatchPermissionEdit();

				var batchPerDlg = new BatchGrantPermissionWindow(SecurityManager.DefaultManager, null);

				try
				{
					var cmdValue = batchPerDlg.Run();
					if (cmdValue == -5)
					{
						batch.Rights = batchPerDlg.Rights;
						batch.Roles = batchPerDlg.Roles;
					}
				}
				finally
				{
					// The dialog is destroyed in finally so it is released even if Run or the copy
					// throws.
					batchPerDlg.Destroy();
				}

				ApplyBatchPermissionEdit(batch);
			}
		}
	}
}
