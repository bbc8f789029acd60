using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads entry fields that need parsing.
    /// </summary>
    public static class ConnectionBusinessHelper
    {
        /// <summary>
        /// The host name of the web entry's main address; the address itself when it does not
        /// parse.
        /// </summary>
        public static string GetWebBrowserHost(Connection connection)
        {
            var url = connection.WebBrowserUrlMain;
            if (!url.Contains("://"))
            {
                url = "http://" + url;
            }

            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.Host : connection.WebBrowserUrlMain;
        }
    }
}
