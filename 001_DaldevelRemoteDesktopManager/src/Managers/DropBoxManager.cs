namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The sign-in to Dropbox: the state sent with the sign-in request, and the access token the
    /// answer link brings back when its state matches.
    /// </summary>
    static class DropBoxManager
    {
        internal static string DropboxAccessToken { get; set; }

        internal static string OAuth2State { get; set; }
    }
}
