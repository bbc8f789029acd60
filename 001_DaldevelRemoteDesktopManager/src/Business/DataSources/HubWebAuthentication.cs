/*
 * Signs one hub data source in to the hub. The bearer token is kept in memory, and LucidManager
 * stores the refresh token under the user name. Login tries three paths in turn: a scripting
 * application password under PowerShell, then a stored device key, then a browser sign-in. The
 * browser sign-in sends a newly generated public key, then connects with the returned private key
 * and the local private key. When a path fails and ends the attempt, Login throws
 * UserCancelConnectionException. The refresh and re-encrypt methods build their own authentication
 * contexts and rely on BearerToken, which Logoff clears.
 */
using System.Collections.Generic;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.WebAuthentication;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Hub.Clients;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubWebAuthentication
    {
        private readonly HubConnectionDataSource dataSource;

        public HubWebAuthentication(HubConnectionDataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        public string BearerToken { get; set; }
        /// <summary>
        /// Read from LucidManager on every access, so it reflects the token currently stored for
        /// the data source's user name.
        /// </summary>
        public string RefreshToken => LucidManager.GetRefreshToken(dataSource.UserName);

        public void Login(ServerConfiguration serverConfiguration)
        {
            // A data source that is already logged in gets no prompt at all.
            if (dataSource.IsLogged)
            {
                return;
            }

            // Under PowerShell with a stored application password, this is the only path tried,
            // and a failure is treated as a cancel.
            if (PowerShellManager.IsPowerShell && !string.IsNullOrEmpty(dataSource.ScriptingApplicationPassword))
            {
                var passwordBytes = Daldevel.Cryptography.Utils.DecodeFromBase64(dataSource.ScriptingApplicationPassword);
                if (!DaldevelHubDataSourceManager.ConnectWithApplicationPassword(dataSource, dataSource.ScriptingTenantID, passwordBytes))
                {
                    throw new Business.UserCancelConnectionException();
                }

                return;
            }

            var loginParameters = CloudManager.GetLoginParameters(dataSource.IsProd);
            var authenticationContext = CloudManager.CreateAuthenticationContext(loginParameters);
            var webAuthentication = new Business.WebAuthentication.WebAuthentication(authenticationContext);

            // The device key is skipped when the server configuration forces a login prompt.
            if (!serverConfiguration.ForcePromptLogin && DaldevelHubDataSourceManager.ConnectFromDeviceKey(dataSource))
            {
                return;
            }

            // A new key pair is made for each browser login. Only the public half goes into the
            // request; the private half is passed to Connect together with the key that comes
            // back.
            var keyPair = Managed.GenerateKeyPair();
            var publicKey = Daldevel.Cryptography.Utils.EncodeToBase64UrlString(keyPair.PublicKey);

            var extraQueryParameters = new Dictionary<string, string>
                {
                    { "public_key", publicKey },
                    { "acr_values", "0" }
                };

            // The optional parameters follow the server configuration: forced two-factor, login
            // through an organisation when an id is set, and a forced login prompt.
            if (serverConfiguration.ForceTwoFactorUnlocking)
            {
                extraQueryParameters.Add("mfa", "prompt");
            }

            if (serverConfiguration.IsLoginViaOrganizationEnabled && !string.IsNullOrEmpty(serverConfiguration.OrganizationId))
            {
                extraQueryParameters.Add("org_id", serverConfiguration.OrganizationId);
            }

            if (serverConfiguration.ForcePromptLogin)
            {
                extraQueryParameters.Add("prompt", "login");
            }

            var webAuthenticationUser = webAuthentication.Authenticate(dataSource.UserName, true, extraQueryParameters);

            // A null user means the browser sign-in did not finish.
            if (webAuthenticationUser == null)
            {
                throw new Business.UserCancelConnectionException();
            }

            if (!DaldevelHubDataSourceManager.Connect(dataSource, webAuthenticationUser.PrivateKeyBase64Url, keyPair.PrivateKey))
            {
                throw new Business.UserCancelConnectionException();
            }
        }

        public void Logoff()
        {
            BearerToken = string.Empty;
            LucidManager.RemoveRefreshToken(dataSource.UserName);
        }

        public void ReEncryptWithDeviceKey(byte[] privateKey)
        {
            var loginParameters = CloudManager.GetLoginParameters(dataSource.IsProd);
            var authenticationContext = CloudManager.CreateAuthenticationContext(loginParameters);
            var webAuthentication = new Business.WebAuthentication.WebAuthentication(authenticationContext);

            // Relies on whatever BearerToken is set at the time of the call.
            webAuthentication.ReEncryptWithDeviceKey(privateKey, BearerToken);
        }

        public void RefreshBearerTokenWithoutBrowserWindow()
        {
            var loginParameters = CloudManager.GetLoginParameters(dataSource.IsProd);
            var authenticationContext = CloudManager.CreateAuthenticationContextWindowless(loginParameters);
            var webAuthentication = new Business.WebAuthentication.WebAuthentication(authenticationContext);

            var refreshToken = RefreshToken;
            var (lucidRefreshToken, accessToken, _) = webAuthentication.RefreshToken(refreshToken);

            // If either token is missing, the bearer and the stored refresh token are left
            // unchanged.
            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(lucidRefreshToken))
            {
                return;
            }

            BearerToken = accessToken;

            // The old refresh token is replaced and the options are saved, so the new token
            // persists.
            LucidManager.RemoveRefreshToken(dataSource.UserName);
            LucidManager.AddRefreshToken(dataSource.UserName, lucidRefreshToken);
            OptionManager.SaveOptions();
        }
    }
}
