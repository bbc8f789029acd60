/*
 * Returns the user name and password of one entry in a 1Password web account. The account values
 * come from the entry or from the user's saved account settings, and the password can be prompted
 * for. The sign-in targets a custom URL or an endpoint. The entry is then picked by the user or
 * looked up by its vault ID and account ID.
 */
using System.Linq;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using OnePasswordClient = PasswordManagerAccess.OnePassword.Client;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A 1Password web credential: the user name and password of the entry picked in the
    /// account, signed in to with the entry's account or the user's account settings.
    /// </summary>
    public class CredentialOnePasswordResolver : CredentialResolver
    {
        public CredentialOnePasswordResolver(CredentialsConnection credentialsConnection)
            : base(credentialsConnection)
        {
        }

        /// <summary>
        /// Null for the modes other than Web, when the sign-in fails or the user cancels a prompt.
        /// </summary>
        public override global::RemoteDesktopManager.AddOn.CredentialInfo Resolve()
        {
            var credentials = this.CredentialsConnection;
            // Only Web mode is handled; every other mode returns null before any sign-in.
            if (credentials.OnePasswordMode != OnePasswordModeType.Web)
            {
                return null;
            }

            string username = credentials.OnePasswordUsername, password = credentials.OnePasswordDatabasePassword, secretKey = credentials.OnePasswordSecretKey;
            // Account settings replace the user name, password and secret key together. They are
            // read from the save location in the user settings, and the password is taken from
            // memory when the settings keep it there.
            if (credentials.OnePasswordUseMyAccountSettings)
            {
                var settings = MyAccountSettingsManager.GetUserSettings(DataSourceManager.UserSettings.OnePasswordSaveLocation);
                username = settings.OnePasswordUsername;
                password = settings.OnePasswordKeepPasswordInMemory ? InMemoryFieldManager.GetInMemoryFieldValue(InMemoryFieldManager.OnePasswordPasswordFieldID) : settings.OnePasswordPassword;
                secretKey = settings.OnePasswordSecretKey;
            }
            else if (credentials.OnePasswordAlwaysPromptForPassword)
            {
                // The prompt runs only when account settings are off.
                password = UIService.ShowLoginPassword(UIResources.FrmOnePasswordPassword_WizardTitle, ImageResources.CredentialOnePasswordLarge);
            }

            // An empty password from any source, including an empty prompt result, stops here
            // before sign-in.
            if (string.IsNullOrEmpty(password))
            {
                return null;
            }

            // CustomUrl mode signs in at the entry's web URL; every other host mode uses its
            // endpoint setting.
            var session = credentials.OnePasswordWebHostMode == OnePasswordWebHostMode.CustomUrl
                ? OnePasswordManager.Initialize(username, password, secretKey, credentials.OnePasswordUuid, credentials.OnePasswordWebUrl)
                : OnePasswordManager.Initialize(username, password, secretKey, credentials.OnePasswordUuid, credentials.OnePasswordWebEndpoint);
            if (session == null)
            {
                return null;
            }

            // When prompting, the user picks from all vaults. Otherwise only the vault with the
            // stored vault ID is searched, and the first account with the stored account ID is
            // used.
            var account = credentials.PromptForCredential
                ? UIService.ShowSelectOnePasswordWebEntry(OnePasswordManager.Vaults, session).Account
                : OnePasswordManager.Vaults.Where(vault => vault.Id == credentials.OnePasswordVaultID)
                    .SelectMany(vault => OnePasswordClient.GetAccounts(vault, session))
                    .FirstOrDefault(candidate => candidate.Id == credentials.OnePasswordAccountId);
            // No selection or no matching account gives null.
            return account == null ? null : new global::RemoteDesktopManager.AddOn.CredentialInfo { UserName = account.Username, Password = account.Password };
        }
    }
}
