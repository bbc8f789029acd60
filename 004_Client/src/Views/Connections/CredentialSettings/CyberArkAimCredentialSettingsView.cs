/*
 * Edits the CyberArk AIM settings of a credential connection. The constructor copies the stored
 * folder, object, safe name, URL and account-settings flag into the form, then checks the
 * enterprise feature license. Without a license the warning grid is shown and the settings box is
 * made insensitive, which also keeps OnUseMyCredentials from offering the account settings window.
 * Save copies the five values back without validation and always reports success.
 */
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Gtk;
using System;
using UI = Daldevel.RemoteDesktopManager.Business;

namespace Client.Views.Connections.CredentialSettings
{
	[UI.EditorForTypeDescriptor(typeof(UI.CyberArkAimCredentialResolverConnectionTypeDescriptor))]
	public class CyberArkAimCredentialSettingsView : BaseConnectionSettingsView
	{
		#region Global Variables
		
#pragma warning disable CS0649, CS0169
		[Builder.Object] private readonly Grid gridInvalidLicense;
		[Builder.Object] private readonly Image imgInvalidLicense;
		[Builder.Object] private readonly Box boxSettings;
		[Builder.Object] private readonly Label lblTitle;
		[Builder.Object] private readonly CheckButton chkUseMyAccount;
		[Builder.Object] private readonly Entry txtWebServiceURL;
		[Builder.Object] private readonly Entry txtSafeName;
		[Builder.Object] private readonly Entry txtFolder;
		[Builder.Object] private readonly Entry txtObject;
#pragma warning restore CS0649, CS0169

		private readonly UI.Connection credentialsConnection;
		#endregion

		#region Constructors

		public CyberArkAimCredentialSettingsView(UI.Connection credentialsConnection)
			: this(credentialsConnection, Client.Helpers.BuilderHelper.CreateBuilder(GetFilePath()))
		{
		}

		private CyberArkAimCredentialSettingsView(UI.Connection credentialsConnection, Builder builder)
			: base(builder.GetRawOwnedObject("MainWidget"))
		{
			builder.Autoconnect(this);
			this.Translate();

			this.credentialsConnection = credentialsConnection;

			// The warning grid uses the large error icon in the error palette.
			imgInvalidLicense.Pixbuf = ImageResources.GetSvgLargeImage(SvgNames.Error, ImagePaletteType.Error).ToPixbuf();

			LoadSettings();

			// The warning text is set either way; only the grid's visibility and the settings
			// box's sensitivity depend on IsLicensed.
			lblTitle.Text = RegistrationManager.GetNotLicensedWarningMessage(UI.ProductLicense.ProductTypes.EnterpriseFeatureCyberArkAim, UI.ProductLicense.ProductNames.FeatureCyberArkAim);
			bool isLicensed = RegistrationManager.IsLicensed(UI.ProductLicense.ProductTypes.EnterpriseFeatureCyberArkAim);
			gridInvalidLicense.Visible = !isLicensed;
			boxSettings.Sensitive = isLicensed;
		}

		
		#endregion

		#region Overrides
		public override bool Save()
		{
			// No license or content checks here, so values are stored even when the feature is
			// unlicensed and the box was insensitive.
			credentialsConnection.Credentials.CyberArkAimFolder = txtFolder.Text;
			credentialsConnection.Credentials.CyberArkAimObject = txtObject.Text;
			credentialsConnection.Credentials.CyberArkAimSafeName = txtSafeName.Text;
			credentialsConnection.Credentials.CyberArkAimUrl = txtWebServiceURL.Text;
			credentialsConnection.Credentials.CyberArkAimUseMyAccountSettings = chkUseMyAccount.Active;



			return true;
		}

		#endregion

		#region Methods

		private void LoadSettings()
		{
			txtFolder.Text = credentialsConnection.Credentials.CyberArkAimFolder;
			txtObject.Text = credentialsConnection.Credentials.CyberArkAimObject;
			txtSafeName.Text = credentialsConnection.Credentials.CyberArkAimSafeName;
			txtWebServiceURL.Text = credentialsConnection.Credentials.CyberArkAimUrl;
			chkUseMyAccount.Active = credentialsConnection.Credentials.CyberArkAimUseMyAccountSettings;
		}

		/// <summary>
		/// Checked by the user (loading the entry sets the box to what it keeps) while licensed,
		/// with no account settings yet, the box offers the account settings window.
		/// </summary>
		private void OnUseMyCredentials(object sender, EventArgs args)
		{
			// The stored flag is compared rather than the box's previous state: once a saved entry
			// holds true, unchecking and rechecking no longer offers the window. Its result is not
			// checked, so the box stays checked either way.
			if (boxSettings.Sensitive && chkUseMyAccount.Active && !credentialsConnection.Credentials.CyberArkAimUseMyAccountSettings
				&& string.IsNullOrEmpty(DataSourceManager.UserSettings.CyberArkAimApplicationID))
			{
				UIService.ShowCyberArkAimMyAccountSettings();
			}
		}

		private void OnInvalidLicenseHelp(object sender, EventArgs args)
		{
			// Opens the license help page through TrackingManager, tagged with the help campaign.
			TrackingManager.OpenUrl("https://api.example/redirection/baed4c79-ac9c-4e8f-a4a7-66c8e1a1d58d", TrackingManager.CampaignHelp);
		}
		#endregion
	}
}
