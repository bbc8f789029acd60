using System;
using Daldevel.RemoteDesktopManager.Business;
using PasswordManagerAccess.OnePassword;
using OnePasswordClient = PasswordManagerAccess.OnePassword.Client;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The 1Password account signed in to last, whose entries the user picks credentials from.
    /// </summary>
    static class OnePasswordManager
    {
        /// <summary>
        /// The vaults of the account signed in to last; empty after a failed sign-in.
        /// </summary>
        internal static VaultInfo[] Vaults { get; private set; } = new VaultInfo[0];

        /// <summary>
        /// Signs in to the account in its region; null when the sign-in fails.
        /// </summary>
        internal static Session Initialize(string username, string password, string secretKey, string uuid, OnePasswordWebEndpoint region)
            => Initialize(username, password, secretKey, uuid, () => region switch
            {
                OnePasswordWebEndpoint.CA => "my.1password.ca",
                OnePasswordWebEndpoint.EU => "my.1password.eu",
                _ => "my.1password.com",
            });

        /// <summary>
        /// Signs in to the account on the server at the address; null when the sign-in fails.
        /// </summary>
        internal static Session Initialize(string username, string password, string secretKey, string uuid, string url)
            => Initialize(username, password, secretKey, uuid, () => new Uri(url.Contains("://") ? url : "https://" + url).Authority);

        private static Session Initialize(string username, string password, string secretKey, string uuid, Func<string> domain)
        {
            try
            {
                var session = OnePasswordClient.LogIn(username, password, secretKey, uuid, domain());
                Vaults = OnePasswordClient.ListAllVaults(session);
                return session;
            }
            catch (Exception exception) when (exception is UnauthorizedAccessException || exception is UriFormatException)
            {
                LogManager.LogError(exception.Message);
                Vaults = new VaultInfo[0];
                return null;
            }
        }
    }
}
