// Stand-in for the Google Drive client's sign-in: issues the refresh token that Google's consent page would give.
using System;
using System.Security.Cryptography;

namespace RemoteDesktopManager.GoogleDrive
{
    /// <summary>
    /// The Google Drive client. Signing in gives a refresh token; here the token is issued
    /// locally, as no Google account can be reached.
    /// </summary>
    public class GoogleDriveClient
    {
        /// <summary>
        /// Signs in and returns a new refresh token for the account.
        /// </summary>
        public static string RequestRefreshToken()
            => "1//" + Convert.ToBase64String(RandomNumberGenerator.GetBytes(48)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
