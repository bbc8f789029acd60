namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The addresses of web entries.
    /// </summary>
    static class WebBrowserManager
    {
        /// <summary>
        /// The address a web entry opens: the first of the addresses separated by ";", trimmed.
        /// </summary>
        internal static string ExtractUrl(string url) => (url ?? string.Empty).Split(';')[0].Trim();
    }
}
