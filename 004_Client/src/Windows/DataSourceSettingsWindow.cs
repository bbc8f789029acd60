// ReSharper disable ArrangeThisQualifier

namespace Client.Windows
{
	using System.Linq;
	using Client.Controller;
	using Client.Helpers;
	using Client.Interfaces;
	using Client.Views.DataSourceSettings.AdvancedDataSourceSettings;
	using Client.Views.DataSourceSettings.ApplicationDataSourceSettings;
	using Client.Views.DataSourceSettings.GeneralDataSourceSettings;
	using Client.Views.DataSourceSettings.PasswordManagementDataSourceSettings;
	using Client.Views.DataSourceSettings.SessionRecordingDataSourceSettings;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Business.DataSources;
	using Daldevel.RemoteDesktopManager.Managers;
	using Daldevel.RemoteDesktopManager.Properties;
	using Gtk;
	using GtkExtensions.Extensions;
	using UI = Gtk.Builder.ObjectAttribute;
	using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

	/// <summary>
	/// Modal dialog that shows one settings page per section inside a Gtk Stack, relays option
	/// changes between those pages, and saves every page when OK is pressed. Each page receives the
	/// same data source, which may be null.
	/// </summary>
	public class DataSourceSettingsWindow : BaseModalDialog, IOptionChangeDispatcher
	{
		/// <summary>
		/// These constants are the child names used when pages are added to the stack.
		/// OpenedSection maps each enum value back to one of them, so a name must match in both
		/// places or that section can never be selected.
		/// </summary>
		private const string VAULT = "vault";
		private const string PRIVATE_VAULT = "privateVault";
		private const string SECURITY = "security";
		private const string VAULT_SETTINGS = "vaultSettings";
		private const string SYSTEM_MESSAGE = "systemMessage";
		private const string TAGS = "tags";
		private const string USER_TEMPLATE = "userTemplate";
		private const string CUSTOM_USER = "customUser";
		private const string PASSWORD_POLICY = "passwordPolicy";
		private const string PASSWORD_TEMPLATES = "passwordTemplates";
		private const string FORBIDDEN_PASSWORDS = "forbiddenPasswords";
		private const string PASSWORD_VALIDATION = "passwordValidation";
		private const string APPLICATIONS = "applications";
		private const string OFFLINE = "offline";
		private const string CUSTOM_VARIABLES = "customVariables";
		private const string PATHS = "paths";
		private const string SERIAL_NUMBER = "serialNumber";
		private const string TYPE_SETTINGS = "typeSettings";
		private const string TYPE_AVAILABILITY = "typeAvailability";
		private const string VERSION_MANAGEMENT = "versionManagement";
		private const string SESSION_RECORDING = "sessionRecording";
		private const string ADVANCED = "advanced";

		/// <summary>
		/// Autoconnect fills this from the builder by field name, so the null initializer only
		/// holds until the private constructor runs.
		/// </summary>
		[UI]
        private readonly Stack stack = null;

		/// <summary>
		/// The private constructor runs first and adds every page. Only then is the dispatcher
		/// signalled as ready, so no page is missing when readiness is announced.
		/// </summary>
		public DataSourceSettingsWindow(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder())
		{
			OptionChangeManager.SignalDispatcherReady(this);
		}
		
		/// <summary>
		/// The dialog's root widget is the builder object named SystemSettingsDialog.
		/// </summary>
		private DataSourceSettingsWindow(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetRawOwnedObject("SystemSettingsDialog"))
		{
			// This must run before the stack is touched, because the field stays null until
			// Autoconnect binds it.
			builder.Autoconnect(this);
			this.Translate();
			// Registration happens before any page is constructed, and the ready signal comes
			// later from the public constructor.
			OptionChangeManager.RegisterDispatcher(this, false);

			// Each flag is false when the data source or its Security is null, so the matching
			// optional page is left out. For example, the Tags page appears when either installed
			// add-ons or default tags are supported.
			bool securityAddOnSettingsSupported = dataSource?.Security != null && (dataSource.Security.IsInstalledAddOnsSupported || dataSource.Security.IsDefaultTagsSupported);
			// The custom user page needs both things: the RemoteDesktopManager server user type
			// must be among the supported types, and the custom user password policy must be
			// supported.
			bool customUserSupported = dataSource?.Security != null && dataSource.Security.SupportedServerUserTypes().Contains(ServerUserType.RemoteDesktopManager) && dataSource.Security.IsCustomUserPasswordPolicySupported;
			bool userTemplateSupported = dataSource?.Security != null && dataSource.Security.IsUserTemplateSupported;

			// Unconditional pages are created even when the data source is null, so each of those
			// views receives a possibly null argument.
			this.stack.AddTitled(new VaultDataSourceSettingsView(dataSource), VAULT, UIResources.gbVault);
			this.stack.AddTitled(new PrivateVaultDataSourceSettingsView(dataSource), PRIVATE_VAULT, UIResources.gbPrivateVault);
			this.stack.AddTitled(new SecurityDataSourceSettingsView(dataSource), SECURITY, UIResources.gbSecuritySettings);

			// The vault settings page needs a non-null data source and at least one of the two
			// capabilities below.
			if (dataSource != null)
			{
				if (dataSource.IsSystemSettingsPermissionsSupported || dataSource.IsRootTemplatesSupported)
				{
					this.stack.AddTitled(new VaultSettingsDataSourceSettingsView(dataSource), VAULT_SETTINGS, UIResources.gbVaultSettings);
				}
			}

			this.stack.AddTitled(new SystemMessageDataSourceSettingsView(dataSource), SYSTEM_MESSAGE, UIResources.gbSystemMessage);

			if (securityAddOnSettingsSupported)
			{
				this.stack.AddTitled(new TagsDataSourceSettingsView(dataSource), TAGS, UIResources.gbTags);
			}

			if (userTemplateSupported)
			{
				this.stack.AddTitled(new UserTemplateDataSourceSettingsView(dataSource), USER_TEMPLATE, UIResources.gbUserTemplate);
			}

			if (customUserSupported)
			{
				this.stack.AddTitled(new CustomUserDataSourceSettingsView(dataSource), CUSTOM_USER, UIResources.gbCustomUser);
			}

			// From here on every page is always added. Stack order is also the order in which OnOk
			// saves the pages.
			this.stack.AddTitled(new PasswordPolicyDataSourceSettingsView(dataSource), PASSWORD_POLICY, UIResources.gbPasswordPolicy);
			this.stack.AddTitled(new PasswordTemplatesDataSourceSettingsView(dataSource), PASSWORD_TEMPLATES, UIResources.gbPasswordTemplates);
			this.stack.AddTitled(new ForbiddenPasswordsDataSourceSettingsView(dataSource), FORBIDDEN_PASSWORDS, UIResources.butForbiddenPassword);
			this.stack.AddTitled(new PasswordValidationDataSourceSettingsView(dataSource), PASSWORD_VALIDATION, UIResources.gbPasswordValidation);

			this.stack.AddTitled(new ApplicationsDataSourceSettingsView(dataSource), APPLICATIONS, UIResources.lblApplications);
			this.stack.AddTitled(new OfflineDataSourceSettingsView(dataSource), OFFLINE, UIResources.lblOffline);
			this.stack.AddTitled(new CustomVariablesDataSourceSettingsView(dataSource), CUSTOM_VARIABLES, UIResources.gbCustomVariables);
			this.stack.AddTitled(new PathsDataSourceSettingsView(dataSource), PATHS, UIResources.butPaths);
			this.stack.AddTitled(new SerialNumberDataSourceSettingsView(dataSource), SERIAL_NUMBER, UIResources.gbSerialNumber);
			this.stack.AddTitled(new TypeSettingsDataSourceSettingsView(dataSource), TYPE_SETTINGS, UIResources.gbTypeSettings);
			this.stack.AddTitled(new TypeAvailabilityDataSourceSettingsView(dataSource), TYPE_AVAILABILITY, UIResources.gbTypeAvailability);
			this.stack.AddTitled(new VersionManagementDataSourceSettingsView(dataSource), VERSION_MANAGEMENT, UIResources.gbVersionManagement);

			this.stack.AddTitled(new SessionRecordingDataSourceSettingsView(dataSource), SESSION_RECORDING, UIResources.gbSessionRecording);
			this.stack.AddTitled(new AdvancedDataSourceSettingsView(dataSource), ADVANCED, UIResources.gbAdvanced);
		}

		/// <summary>
		/// This is a plain auto-property; nothing in this class reads or sets it.
		/// </summary>
		public bool IsReady { get; set; }

		/// <summary>
		/// This is a write-only selector that switches the stack to the page for a section. It does
		/// not check whether a conditional page such as Tags or Custom User was actually added.
		/// </summary>
		public DataSourceSettingsSections OpenedSection
		{
			set
			{
				string childToAdd;
				switch (value)
				{
					case DataSourceSettingsSections.VAULT:
						childToAdd = VAULT;
						break;
					case DataSourceSettingsSections.PRIVATE_VAULT:
						childToAdd = PRIVATE_VAULT;
						break;
					case DataSourceSettingsSections.SECURITY:
						childToAdd = SECURITY;
						break;
					case DataSourceSettingsSections.VAULT_SETTINGS:
						childToAdd = VAULT_SETTINGS;
						break;
					case DataSourceSettingsSections.SYSTEM_MESSAGE:
						childToAdd = SYSTEM_MESSAGE;
						break;
					case DataSourceSettingsSections.TAGS:
						childToAdd = TAGS;
						break;
					case DataSourceSettingsSections.USER_TEMPLATE:
						childToAdd = USER_TEMPLATE;
						break;
					case DataSourceSettingsSections.CUSTOM_USER:
						childToAdd = CUSTOM_USER;
						break;
					case DataSourceSettingsSections.PASSWORD_POLICY:
						childToAdd = PASSWORD_POLICY;
						break;
					case DataSourceSettingsSections.PASSWORD_TEMPLATES:
						childToAdd = PASSWORD_TEMPLATES;
						break;
					case DataSourceSettingsSections.FORBIDDEN_PASSWORDS:
						childToAdd = FORBIDDEN_PASSWORDS;
						break;
					case DataSourceSettingsSections.PASSWORD_VALIDATION:
						childToAdd = PASSWORD_VALIDATION;
						break;
					case DataSourceSettingsSections.APPLICATIONS:
						childToAdd = APPLICATIONS;
						break;
					case DataSourceSettingsSections.CUSTOM_VARIABLES:
						childToAdd = CUSTOM_VARIABLES;
						break;
					case DataSourceSettingsSections.OFFLINE:
						childToAdd = OFFLINE;
						break;
					case DataSourceSettingsSections.PATHS:
						childToAdd = PATHS;
						break;
					case DataSourceSettingsSections.SERIAL_NUMBER:
						childToAdd = SERIAL_NUMBER;
						break;
					case DataSourceSettingsSections.TYPE_SETTINGS:
						childToAdd = TYPE_SETTINGS;
						break;
					case DataSourceSettingsSections.TYPE_AVAILABILITY:
						childToAdd = TYPE_AVAILABILITY;
						break;
					case DataSourceSettingsSections.VERSION_MANAGEMENT:
						childToAdd = VERSION_MANAGEMENT;
						break;
					case DataSourceSettingsSections.SESSION_RECORDING:
						childToAdd = SESSION_RECORDING;
						break;
					case DataSourceSettingsSections.ADVANCED:
						childToAdd = ADVANCED;
						break;
					// Enum values not listed above return without changing the visible page.
					default:
						return;
				}
				
				// With no transition, the page switches immediately instead of animating.
				this.stack.SetVisibleChildFull(childToAdd, StackTransitionType.None);
			}
		}
		
		/// <summary>
		/// The dispatcher is unregistered after the base teardown, so it stops receiving option
		/// changes once the dialog is destroyed.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
			OptionChangeManager.UnregisterDispatcher(this);
		}

		/// <summary>
		/// Forwards an option change from one page to every other page that implements
		/// IOptionChangeAware. The sending page is skipped so it is not told about its own change.
		/// </summary>
		public void DispatchSignal(object sender, string optionName, object option)
		{
			foreach (var child in this.stack.Children)
			{
				if (child != sender)
				{
					(child as IOptionChangeAware)?.OptionChanged(optionName, option);
				}
			}
		}

		/// <summary>
		/// Saves pages in stack order and stops at the first one whose Save does not return true. A
		/// child that is not an ISettingPage also stops the loop, because null is not true. Pages
		/// saved before the failure stay saved, and the dialog remains open.
		/// </summary>
		private void OnOk(object sender, System.EventArgs args)
		{
			foreach (var stackChild in this.stack.Children)
			{
				if ((stackChild as ISettingPage)?.Save() != true)
				{
					return;
				}
			}

			// This point is reached only after every page has saved. The main view is refreshed
			// before the dialog responds OK.
			UIManager.FrmMain.RefreshView(true);
			Respond(ResponseType.Ok);
		}
	}
}
