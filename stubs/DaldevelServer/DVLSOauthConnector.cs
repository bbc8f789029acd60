// Stand-in for the team server's sign-in (Daldevel.Server): checks the user against the local server store.
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.Server.ApiWrapper
{
    /// <summary>
    /// How a client certificate is used to reach the server.
    /// </summary>
    public enum ClientCertificateAuthentication
    {
        None,
        Certificate,
    }

    /// <summary>
    /// The connection of one signed-in client to the local server: the store and the session.
    /// </summary>
    public class DVLSWebClient
    {
        public DVLSWebClient(LocalServerStore store, string password)
        {
            this.Store = store;
            this.Password = password;
        }

        /// <summary>
        /// The password the sign-in page would ask for: the one saved in the data source.
        /// </summary>
        public string Password { get; }

        /// <summary>
        /// The session token, once signed in; the store keeps only its hash.
        /// </summary>
        public string SessionToken { get; set; }

        public LocalServerStore Store { get; }
    }

    /// <summary>
    /// Signs in to the local server in place of the server's OAuth pages: with a refresh token
    /// the store issued for the user, else with the user name and password. On the first sign-in
    /// to a server that has no user yet, the account signing in is created as its administrator.
    /// The session of a user who has a second factor waits for it (see
    /// <see cref="RDMSWebApiClient.ValidateTwoFactor"/>).
    /// </summary>
    public class DVLSOauthConnector
    {
        private readonly DVLSWebClient webClient;

        public DVLSOauthConnector(DVLSWebClient webClient)
        {
            this.webClient = webClient;
        }

        /// <summary>
        /// The refresh token issued by the last successful sign-in.
        /// </summary>
        public string RefreshToken { get; private set; }

        public bool Login(string refreshToken, string username, bool useWindowsAuthentication)
        {
            if (this.webClient == null || string.IsNullOrEmpty(username))
            {
                return false;
            }

            var tokens = this.webClient.Store.Write(data =>
            {
                var user = data.FindUser(username);

                if (user == null && data.Users.Count == 0 && !string.IsNullOrEmpty(this.webClient.Password))
                {
                    user = new LocalServerStore.StoredUser { Name = username, Display = username, IsAdministrator = true };
                    LocalServerStore.SetPassword(user, this.webClient.Password);
                    data.Users.Add(user);
                    data.CacheID = System.Guid.NewGuid();
                }

                if (user == null)
                {
                    return null;
                }

                var refreshHash = LocalServerStore.HashToken(refreshToken);
                var byRefreshToken = !string.IsNullOrEmpty(refreshToken) && user.RefreshTokenHashes.Remove(refreshHash);

                if (!byRefreshToken && !LocalServerStore.VerifyPassword(user, this.webClient.Password))
                {
                    return null;
                }

                var session = LocalServerStore.NewToken();
                var refresh = LocalServerStore.NewToken();
                data.Sessions.Add(new LocalServerStore.StoredSession { TokenHash = LocalServerStore.HashToken(session), UserID = user.ID, SecondFactorPending = user.TwoFactorType != TwoFactorAuthenticationType.None });
                user.RefreshTokenHashes.Add(LocalServerStore.HashToken(refresh));
                return new[] { session, refresh };
            });

            if (tokens == null)
            {
                // The server's sign-in page tells the user that it refused the credentials.
                LogManager.LogError($"The local server refused the sign-in of {username}.");
                UIManager.ShowErrorMessage(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials);
                return false;
            }

            this.webClient.SessionToken = tokens[0];
            this.RefreshToken = tokens[1];
            return true;
        }
    }
}
