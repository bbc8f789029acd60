using RemoteDesktopManager.GoogleDrive;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The Google Drive account of an entry.
    /// </summary>
    internal static class GoogleDriveManager
    {
        /// <summary>
        /// Signs in to Google Drive and returns the refresh token the entry keeps; null or empty
        /// when the account is not validated.
        /// </summary>
        internal static string ValidateGoogleDriveAccount() => GoogleDriveClient.RequestRefreshToken();
    }
}
