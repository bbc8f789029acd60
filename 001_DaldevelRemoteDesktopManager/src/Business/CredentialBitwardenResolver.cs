/*
 * Signs in to Bitwarden and returns the user name and password of one vault item. Each setting
 * comes either from the entry or from the user's account settings. The password may be prompted
 * for, the sign-in uses an API key or the browser, and the item is either picked by the user or
 * looked up by its stored ID.
 */
using System.Linq;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A Bitwarden credential: the user name and password of the item picked in the vault, signed
    /// in to with the entry's account or the user's account settings.
    /// </summary>
    public class CredentialBitwardenResolver : CredentialResolver
    {
        public CredentialBitwardenResolver(CredentialsConnection credentialsConnection)
            : base(credentialsConnection)
        {
        }

        /// <summary>
        /// Null when the sign-in fails or the user cancels a prompt.
        /// </summary>
        public override global::RemoteDesktopManager.AddOn.CredentialInfo Resolve()
        {
            var credentials = this.CredentialsConnection;
            var settings = DataSourceManager.UserSettings;
            // Account settings are used only when the entry asks for them and policy does not
            // disable them; otherwise every value is read from the entry.
            var useAccountSettings = credentials.BitwardenUseMyAccountSettings && !PolicyManager.Policy.DisableMyAccountSettings;
            var mode = useAccountSettings ? settings.BitwardenAuthenticationMode : credentials.BitwardenAuthenticationMode;
            var password = useAccountSettings ? settings.BitwardenPassword : credentials.BitwardenPassword;
            // The password prompt replaces only the entry's own password, so with account settings
            // the stored password is used even if this flag is set.
            if (!useAccountSettings && credentials.BitwardenAlwaysPromptForPassword)
            {
                password = UIService.ShowLoginPassword(UIResources.gbBitwardenPassword, ImageResources.CredentialBitwardenLarge);
                if (string.IsNullOrEmpty(password))
                {
                    return null;
                }
            }

            // Any host mode other than SelectHost passes an empty URL.
            var url = credentials.BitwardenHostMode == BitwardenHostMode.SelectHost ? credentials.BitwardenCustomUrl : string.Empty;
            // ApiKey mode signs in with the client ID, the client secret and the password; any
            // other mode uses a login and the password, which is the user name in account settings
            // and the e-mail in the entry.
            var signedIn = mode == BitwardenAuthenticationMode.ApiKey
                ? BitwardenManager.InitializeAPIKey(useAccountSettings ? settings.BitwardenClientID : credentials.BitwardenClientID, useAccountSettings ? settings.BitwardenClientSecret : credentials.BitwardenClientSecret, password, url)
                : BitwardenManager.InitializeBrowser(useAccountSettings ? settings.BitwardenUsername : credentials.BitwardenEmail, password, url);
            if (!signedIn)
            {
                return null;
            }

            // With the list flag the user picks an item each time and the stored account ID is
            // ignored; otherwise the first item whose Id equals that ID is taken.
            var item = credentials.BitwardenAlwaysPromptWithList
                ? UIService.ShowSelectBitwardenEntry().SelectedAccount
                : BitwardenManager.Items.FirstOrDefault(candidate => candidate.Id == credentials.BitwardenAccountId);
            // A null selection or no matching item gives null.
            return item == null ? null : new global::RemoteDesktopManager.AddOn.CredentialInfo { UserName = item.UserName, Password = item.Password };
        }
    }
}
