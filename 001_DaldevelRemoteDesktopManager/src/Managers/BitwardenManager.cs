using System;
using Bitwarden.Server;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The Bitwarden vault signed in to last, whose items the user picks credentials from.
    /// </summary>
    static class BitwardenManager
    {
        /// <summary>
        /// The items of the vault signed in to last; empty after a failed sign-in.
        /// </summary>
        internal static VaultItem[] Items { get; private set; } = new VaultItem[0];

        /// <summary>
        /// Signs in with the account's e-mail address and master password, on the server at
        /// <paramref name="url"/> (empty: the Bitwarden cloud). False when the sign-in fails.
        /// </summary>
        internal static bool InitializeBrowser(string email, string password, string url)
            => Initialize(() => new BitwardenServer(url).LogIn(email, password));

        /// <summary>
        /// Signs in with the account's API key and unlocks the vault with the master password.
        /// False when the sign-in fails.
        /// </summary>
        internal static bool InitializeAPIKey(string clientId, string clientSecret, string password, string url)
            => Initialize(() => new BitwardenServer(url).LogInWithApiKey(clientId, clientSecret, password));

        private static bool Initialize(Func<VaultItem[]> signIn)
        {
            try
            {
                Items = signIn();
                return true;
            }
            catch (Exception exception) when (exception is UnauthorizedAccessException || exception is UriFormatException)
            {
                LogManager.LogError(exception.Message);
                Items = new VaultItem[0];
                return false;
            }
        }
    }
}
