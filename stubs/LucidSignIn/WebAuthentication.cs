// Stand-in for the browser sign-in to the Hub's sign-in service (Business.WebAuthentication): signs in the account named in the data source, against the local sign-in service.
using System;
using System.Collections.Generic;
using Daldevel.Cryptography;
using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    /// <summary>
    /// The sign-in to the Hub's sign-in service. The browser page, where the user would choose an
    /// account and unlock its private key, is replaced by the account named by the user name
    /// given (made with a new key pair the first time); its private key is sent back encrypted to
    /// the "public_key" of the sign-in, as the page does. The other query parameters (second
    /// factor, organisation, prompt) have no page to act on. The refresh token of the sign-in is
    /// kept for the user name, where the program reads it.
    /// </summary>
    public class WebAuthentication
    {
        private readonly AuthenticationContext context;

        public WebAuthentication(AuthenticationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Signs in <paramref name="userName"/>; null when there is no one to sign in or no window
        /// to sign in with.
        /// </summary>
        public WebAuthenticationUser Authenticate(string userName, bool interactive, Dictionary<string, string> extraQueryParameters)
        {
            if (this.context.Windowless || !interactive || string.IsNullOrWhiteSpace(userName)
                || extraQueryParameters == null || !extraQueryParameters.TryGetValue("public_key", out var publicKey))
            {
                return null;
            }

            var account = LocalLucidStore.Instance.GetOrCreateAccount(userName.Trim());
            LucidService.AddRefreshToken(userName, LocalLucidStore.Instance.IssueRefreshToken(account.Id));

            var privateKey = Convert.FromBase64String(account.PrivateKey);
            return new WebAuthenticationUser
            {
                PrivateKeyBase64Url = Daldevel.Cryptography.Utils.EncodeToBase64UrlString(Managed.EncryptAsymmetric(privateKey, Daldevel.Cryptography.Utils.DecodeFromBase64Url(publicKey))),
            };
        }

        /// <summary>
        /// Keeps the account's private key at the sign-in service encrypted with this device's
        /// key (made the first time), so the next sign-in needs no browser.
        /// </summary>
        public void ReEncryptWithDeviceKey(byte[] privateKey, string bearerToken)
        {
            var deviceKey = LucidService.GetOrSetDeviceKey();
            var encrypted = Managed.Encrypt(privateKey, Daldevel.Cryptography.Utils.DecodeFromBase64Url(deviceKey.Key));
            LocalLucidStore.Instance.SaveDeviceKey(bearerToken, deviceKey.Id, Daldevel.Cryptography.Utils.EncodeToBase64UrlString(encrypted));
        }

        /// <summary>
        /// A new refresh token and an access token for <paramref name="refreshToken"/>; nulls when
        /// the service does not know it.
        /// </summary>
        public (string RefreshToken, string AccessToken, string IdToken) RefreshToken(string refreshToken)
        {
            var (newRefreshToken, accessToken) = LocalLucidStore.Instance.Refresh(refreshToken);
            return (newRefreshToken, accessToken, null);
        }
    }
}
