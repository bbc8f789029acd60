using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Secrets the user chose to keep only for this run of the program (never saved), by field ID.
    /// </summary>
    static class InMemoryFieldManager
    {
        /// <summary>
        /// The password of the user's 1Password account, when the account settings keep it in
        /// memory only.
        /// </summary>
        internal const string OnePasswordPasswordFieldID = "CD1047AF-3306-4A9D-9FA3-04259F0AC6CE";

        private static readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

        internal static void ClearInMemoryField(string fieldID)
        {
            lock (Fields)
            {
                Fields.Remove(fieldID);
            }
        }

        internal static string GetInMemoryFieldValue(string fieldID)
        {
            lock (Fields)
            {
                return Fields.TryGetValue(fieldID, out var value) ? value : null;
            }
        }

        internal static bool InMemoryFieldExists(string fieldID)
        {
            lock (Fields)
            {
                return Fields.ContainsKey(fieldID);
            }
        }

        /// <summary>
        /// Asks the user for the in-memory secrets the entry's credentials need and does not have
        /// yet: the 1Password password of the account settings kept in memory. False when the
        /// user cancels.
        /// </summary>
        internal static bool SetupInMemoryFields(Connection connection)
        {
            if (connection.Credentials.CredentialType != CredentialResolverConnectionType.OnePassword
                || !MyAccountSettingsManager.GetUserSettings(DataSourceManager.UserSettings.OnePasswordSaveLocation).OnePasswordKeepPasswordInMemory
                || InMemoryFieldExists(OnePasswordPasswordFieldID))
            {
                return true;
            }

            var password = UIService.ShowLoginPassword(UIResources.FrmOnePasswordPassword_WizardTitle, ImageResources.CredentialOnePasswordLarge);
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }

            lock (Fields)
            {
                Fields[OnePasswordPasswordFieldID] = password;
            }

            return true;
        }
    }
}
