/*
 * Edits the Bitwarden settings of a credential connection. The constructor wires the builder
 * widgets, wraps the secret entries and copies the stored values in. The combo and toggle handlers
 * show, hide or grey out fields as the user changes modes, and Save validates through CanSave
 * before writing the form back to the connection's Credentials. OnBrowseCredentials signs in with
 * either the user's account settings or the form's values, lets the user pick an entry and writes
 * its Id straight onto the connection. CanSave relies on that Id, so a browse (or an Id already
 * stored) is needed unless prompting with a list.
 */
using Client.Helpers;
using Client.Views.Controls;
using Core;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using System;
using System.Collections.Generic;
using UI = Daldevel.RemoteDesktopManager.Business;

namespace Client.Views.Connections.CredentialSettings
{
	[UI.EditorForTypeDescriptor(typeof(UI.BitwardenCredentialResolverConnectionTypeDescriptor))]
	public class BitWardenCredentialSettingsView : BaseConnectionSettingsView
	{
		#region Global Variables

#pragma warning disable CS0649, CS0169
		[Builder.Object] private readonly ComboBox cbHost;
		[Builder.Object] private readonly ListStore storeHost;
		[Builder.Object] private readonly Entry txtUrl;
		[Builder.Object] private readonly ComboBox cbAuthenticationMode;
		[Builder.Object] private readonly ListStore storeAuthenticationMode;
		[Builder.Object] private readonly CheckButton chkUseMyAccountSettings;
		[Builder.Object] private readonly Label lblEmail;
		[Builder.Object] private readonly Entry txtEmail;
		[Builder.Object] private readonly Label lblClientId;
		[Builder.Object] private readonly Entry txtClientId;
		[Builder.Object] private readonly Label lblClientSecret;
		/// <summary>
		/// Not loaded through the builder attribute; the constructor assigns it from the
		/// PasswordVisibilityButton it creates, so the toggle handlers can change it together with
		/// the client secret entry.
		/// </summary>
		private readonly Button butSecretVisibility;
		/// <summary>
		/// Assigned the same way as butSecretVisibility, paired with the master password entry.
		/// </summary>
		private readonly Button butPasswordVisibility;
		[Builder.Object] private readonly CheckButton chkAskPassword;
		[Builder.Object] private readonly Entry txtCredentials;
		[Builder.Object] private readonly Button butBrowseCredentials;
		[Builder.Object] private readonly CheckButton chkPromptWithList;
		[Builder.Object] private readonly SizeGroup sgUrl;
#pragma warning restore CS0649, CS0169

		/// <summary>
		/// Wrap the builder's raw entry widgets so the secret and master password are read and
		/// written through Password rather than Text.
		/// </summary>
		private readonly PasswordEntry txtClientSecret;
		private readonly PasswordEntry txtMasterPassword;
		/// <summary>
		/// The connection being edited; Save writes into its Credentials, and OnBrowseCredentials
		/// sets BitwardenAccountId on it before any Save.
		/// </summary>
		private readonly Connection credentialsConnection;
		#endregion

		#region Constructors

		public BitWardenCredentialSettingsView(Connection credentialsConnection)
			: this(credentialsConnection, BuilderHelper.CreateBuilder(GetFilePath()))
		{
		}

		private BitWardenCredentialSettingsView(Connection credentialsConnection, Builder builder)
			: base(builder.GetRawOwnedObject("MainWidget"))
		{
			builder.Autoconnect(this);
			this.Translate();

			this.credentialsConnection = credentialsConnection;

			// Both PasswordEntry wrappers must exist before LoadSettings, which assigns their
			// Password values; each visibility button is stored in its field as it is built so the
			// handlers can reach it.
			txtMasterPassword = new PasswordEntry(builder.GetRawOwnedObject("txtMasterPassword"), butPasswordVisibility = new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordVisibility"))) { TouchConnection = credentialsConnection };
			// The strength entry is tied to the master password entry and is not kept in a field.
			new PasswordStrengthEntry(builder.GetRawOwnedObject("txtPasswordStrength"), txtMasterPassword);
			txtClientSecret = new PasswordEntry(builder.GetRawOwnedObject("txtClientSecret"), butSecretVisibility = new PasswordVisibilityButton(builder.GetRawOwnedObject("butSecretVisibility"))) { TouchConnection = credentialsConnection };

			LoadSettings();
		}

		#endregion

		#region Private Properties

		private BitwardenAuthenticationMode AuthenticationMode
		{
			get
			{
				// With no active row the mode falls back to BrowserAccount; otherwise it is the
				// enum held in column 1 of the store.
				if (!cbAuthenticationMode.GetActiveIter(out TreeIter iter))
				{
					return BitwardenAuthenticationMode.BrowserAccount;
				}

				return (BitwardenAuthenticationMode)storeAuthenticationMode.GetValue(iter, 1);
			}
		}
		#endregion

		#region Overrides

		public override bool Save()
		{
			if (!CanSave())
			{
				return false;
			}

			// With no active host row the previously stored BitwardenHostMode is kept, and the URL
			// line below tests that kept value.
			if (cbHost.GetActiveIter(out TreeIter iter))
			{
				credentialsConnection.Credentials.BitwardenHostMode = (BitwardenHostMode)storeHost.GetValue(iter, 1);
			}

			// The custom URL is stored only for SelectHost; for example, choosing BitwardenWeb
			// saves an empty URL even if txtUrl still holds text.
			credentialsConnection.Credentials.BitwardenCustomUrl = credentialsConnection.Credentials.BitwardenHostMode == BitwardenHostMode.SelectHost ? txtUrl.Text : string.Empty;
			// A policy that disables account settings forces this to false even when the box is
			// checked.
			credentialsConnection.Credentials.BitwardenUseMyAccountSettings = chkUseMyAccountSettings.Active && !PolicyManager.Policy.DisableMyAccountSettings;
			credentialsConnection.Credentials.BitwardenAuthenticationMode = AuthenticationMode;


			// Clearing the form here matters because the lines below read these widgets: with
			// account settings on, the stored email and password end up empty and
			// AlwaysPromptForPassword false.
			if (credentialsConnection.Credentials.BitwardenUseMyAccountSettings)
			{
				txtEmail.Text = string.Empty;
				txtMasterPassword.Password = string.Empty;
				chkAskPassword.Active = false;
			}

			// Only the fields of the chosen mode are kept; those of the other mode are stored
			// empty.
			if (credentialsConnection.Credentials.BitwardenAuthenticationMode == BitwardenAuthenticationMode.ApiKey)
			{
				credentialsConnection.Credentials.BitwardenEmail = string.Empty;
				credentialsConnection.Credentials.BitwardenClientID = txtClientId.Text;
				credentialsConnection.Credentials.BitwardenClientSecret = txtClientSecret.Password;
			}
			else
			{
				credentialsConnection.Credentials.BitwardenEmail = txtEmail.Text;
				credentialsConnection.Credentials.BitwardenClientID = string.Empty;
				credentialsConnection.Credentials.BitwardenClientSecret = string.Empty;
			}

			credentialsConnection.Credentials.BitwardenAlwaysPromptForPassword = chkAskPassword.Active;
			// When the password is asked for at use time, no master password is stored.
			credentialsConnection.Credentials.BitwardenPassword = chkAskPassword.Active ? string.Empty : txtMasterPassword.Password;
			credentialsConnection.Credentials.BitwardenAlwaysPromptWithList = chkPromptWithList.Active;

			// Prompting with a list drops the selected entry: the Id is cleared and, through the
			// emptied text box, so is the account name.
			if (credentialsConnection.Credentials.BitwardenAlwaysPromptWithList)
			{
				credentialsConnection.Credentials.BitwardenAccountId = string.Empty;
				txtCredentials.Text = string.Empty;
			}

			credentialsConnection.Credentials.BitwardenAccountName = txtCredentials.Text;

			return true;
		}

		#endregion

		#region Methods

		private void LoadSettings()
		{
			// Selects the host row equal to the stored host mode.
			cbHost.PopulateLocalized<BitwardenHostMode>(c => c == credentialsConnection.Credentials.BitwardenHostMode);
			txtUrl.Text = credentialsConnection.Credentials.BitwardenCustomUrl;

			chkUseMyAccountSettings.Active = credentialsConnection.Credentials.BitwardenUseMyAccountSettings;

			// Browser_Account is passed as the extra value list, and the BrowserAccount row gets a
			// label joining the localized texts of both modes.
			cbAuthenticationMode.PopulateLocalized(c => c == credentialsConnection.Credentials.BitwardenAuthenticationMode,
				new[] { BitwardenAuthenticationMode.Browser_Account },
				new Dictionary<BitwardenAuthenticationMode, string>() { { BitwardenAuthenticationMode.BrowserAccount, $"{LocalizationManager.GetEnumText(BitwardenAuthenticationMode.BrowserAccount)} ({LocalizationManager.GetEnumText(BitwardenAuthenticationMode.Browser_Account)})" } });

			txtEmail.Text = credentialsConnection.Credentials.BitwardenEmail;
			txtClientId.Text = credentialsConnection.Credentials.BitwardenClientID;
			txtClientSecret.Password = credentialsConnection.Credentials.BitwardenClientSecret;

			txtMasterPassword.Password = credentialsConnection.Credentials.BitwardenPassword;
			chkAskPassword.Active = credentialsConnection.Credentials.BitwardenAlwaysPromptForPassword;

			txtCredentials.Text = credentialsConnection.Credentials.BitwardenAccountName;
			chkPromptWithList.Active = credentialsConnection.Credentials.BitwardenAlwaysPromptWithList;
		}

		private bool CanSave()
		{
			// Form checks apply only when account settings are not used; each failure shows its
			// message and stops at the first missing field.
			if (!chkUseMyAccountSettings.Active)
			{
				if (AuthenticationMode == BitwardenAuthenticationMode.ApiKey)
				{
					if (string.IsNullOrEmpty(txtClientId.Text))
					{
						UIManager.ShowValidationMessage(MsgResources.TheClientIdIsRequired);
						return false;
					}

					if (string.IsNullOrEmpty(txtClientSecret.Password))
					{
						UIManager.ShowValidationMessage(MsgResources.TheClientSecretIsRequired);
						return false;
					}
				}
				else
				{
					if (string.IsNullOrEmpty(txtEmail.Text))
					{
						UIManager.ShowValidationMessage(MsgResources.TheEmailIsRequired);
						return false;
					}
				}

				// A master password is required in either mode unless it will be asked for at use
				// time.
				if (!chkAskPassword.Active && string.IsNullOrEmpty(txtMasterPassword.Password))
				{
					UIManager.ShowValidationMessage(MsgResources.ThePasswordIsRequired);
					return false;
				}
			}

			// BitwardenAccountId comes from the connection, not the form, so it is present only if
			// OnBrowseCredentials set it or it was already stored.
			if (!chkPromptWithList.Active && string.IsNullOrEmpty(credentialsConnection.Credentials.BitwardenAccountId))
			{
				UIManager.ShowErrorMessage(MsgResources.YouMustSelectABitwardenCredentialEntry);
				return false;
			}

			return true;
		}

		private void OnBrowseCredentials(object sender, EventArgs args)
		{
			string email;
			string clientId;
			string clientSecret;
			string password;
			BitwardenAuthenticationMode mode;

			// Account-settings path: values come from the user settings instead of the form, with
			// the same policy check as Save.
			if (chkUseMyAccountSettings.Active && !PolicyManager.Policy.DisableMyAccountSettings)
			{
				// Settings count as incomplete when a browser mode has no username or ApiKey mode
				// has no client ID; the account settings window is then shown, and a false result
				// ends the browse.
				if (((DataSourceManager.UserSettings.BitwardenAuthenticationMode == BitwardenAuthenticationMode.Browser_Account || DataSourceManager.UserSettings.BitwardenAuthenticationMode == BitwardenAuthenticationMode.BrowserAccount) && string.IsNullOrEmpty(DataSourceManager.UserSettings.BitwardenUsername)) || (DataSourceManager.UserSettings.BitwardenAuthenticationMode == BitwardenAuthenticationMode.ApiKey && string.IsNullOrEmpty(DataSourceManager.UserSettings.BitwardenClientID)))
				{
					if (!UIService.ShowBitwardenMyAccountSettings())
					{
						return;
					}
				}

				// Read after that window so any values entered in it are used.
				mode = DataSourceManager.UserSettings.BitwardenAuthenticationMode;
				email = DataSourceManager.UserSettings.BitwardenUsername;
				clientId = DataSourceManager.UserSettings.BitwardenClientID;
				clientSecret = DataSourceManager.UserSettings.BitwardenClientSecret;
				password = DataSourceManager.UserSettings.BitwardenPassword;
			}
			else
			{
				mode = AuthenticationMode;
				email = txtEmail.Text;
				password = txtMasterPassword.Password;
				clientId = txtClientId.Text;
				clientSecret = txtClientSecret.Password;

				// With ask-password on, the password is prompted for instead of taken from the
				// entry; an empty answer ends the browse.
				if (chkAskPassword.Active)
				{
					password = UIService.ShowLoginPassword(UIResources.gbBitwardenPassword, ImageResources.CredentialBitwardenLarge);

					if (string.IsNullOrEmpty(password))
					{
						return;
					}
				}
			}

			// Uses the host combo as it stands now, defaulting to BitwardenWeb with no active row;
			// the custom URL is passed only for SelectHost.
			var bitwardenMode = BitwardenHostMode.BitwardenWeb;
			if (cbHost.GetActiveIter(out TreeIter iter))
			{
				bitwardenMode = (BitwardenHostMode)storeHost.GetValue(iter, 1);
			}

			bool init;
			// Both browser modes sign in with email and password; any other mode goes through the
			// client ID and secret plus the password.
			if (mode == BitwardenAuthenticationMode.BrowserAccount || mode == BitwardenAuthenticationMode.Browser_Account)
			{
				init = BitwardenManager.InitializeBrowser(email, password, bitwardenMode == BitwardenHostMode.SelectHost ? txtUrl.Text : string.Empty);
			}
			else
			{
				init = BitwardenManager.InitializeAPIKey(clientId, clientSecret, password, bitwardenMode == BitwardenHostMode.SelectHost ? txtUrl.Text : string.Empty);
			}


			// A failed sign-in shows an error naming the Bitwarden resolver and leaves the current
			// selection unchanged.
			if (!init)
			{
				UIManager.ShowErrorMessage(
					string.Format(MsgResources.UnableToRetrieveXCredentials, BusinessResources.CredentialResolverConnectionType_Bitwarden));
				return;
			}

			ISelectBitwardenPasswordEntryResult result = UIService.ShowSelectBitwardenEntry();
			// Cancelling or choosing nothing keeps the current entry.
			if (result.Canceled || result.SelectedAccount == null)
			{
				return;
			}

			txtCredentials.Text = result.SelectedAccount.Name;
			// The Id is written to the connection at once, before Save, and is what CanSave later
			// checks.
			credentialsConnection.Credentials.BitwardenAccountId = result.SelectedAccount.Id;
		}
		
		private void OnAuthenticationModeChange(object sender, EventArgs args)
		{
			if (!cbAuthenticationMode.GetActiveIter(out TreeIter iter))
			{
				return;
			}

			var mode = (BitwardenAuthenticationMode)storeAuthenticationMode.GetValue(iter, 1);
			// Email shows for every mode except ApiKey; client ID, secret and the secret's
			// visibility button show only for ApiKey.
			lblEmail.Visible = txtEmail.Visible = mode != BitwardenAuthenticationMode.ApiKey;
			lblClientId.Visible = txtClientId.Visible = lblClientSecret.Visible = txtClientSecret.Visible = butSecretVisibility.Visible = mode == BitwardenAuthenticationMode.ApiKey;
		}

		private void OnUseMyAccountSettingsToggle(object sender, EventArgs args)
		{
			cbAuthenticationMode.Sensitive = txtEmail.Sensitive = chkAskPassword.Sensitive = 
				txtClientId.Sensitive = txtClientSecret.Sensitive = butSecretVisibility.Sensitive =
					!chkUseMyAccountSettings.Active;

			// The master password also stays disabled while ask-password is on, matching
			// OnAlwaysAskPasswordToggle.
			butPasswordVisibility.Sensitive = txtMasterPassword.Sensitive = !chkUseMyAccountSettings.Active && !chkAskPassword.Active;
		}

		private void OnAlwaysAskPasswordToggle(object sender, EventArgs args)
		{
			butPasswordVisibility.Sensitive = txtMasterPassword.Sensitive = !chkAskPassword.Active;
		}

		private void OnPromptWithListToggle(object sender, EventArgs args)
		{
			// Prompting with a list disables picking a fixed entry.
			butBrowseCredentials.Sensitive = txtCredentials.Sensitive = !chkPromptWithList.Active;
		}

		private void OnHostModeChanged(object sender, EventArgs args)
		{
			if (!cbHost.GetActiveIter(out TreeIter iter))
			{
				return;
			}
			
			var mode = (BitwardenHostMode)storeHost.GetValue(iter, 1);
			
			// Every widget in the sgUrl size group is shown only for SelectHost, the one mode in
			// which Save keeps the URL.
			sgUrl.Foreach(delegate (Widget widget)
			{
				widget.Visible = mode == BitwardenHostMode.SelectHost;
			});
		}
		#endregion
	}
}
