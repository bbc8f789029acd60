namespace Client.Helpers
{
    using System;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Checks of what the user typed, telling the user what is wrong.
    /// </summary>
    public static class ValidationHelper
    {
        /// <summary>
        /// True for a web address (http or https; an address without a scheme is taken as http).
        /// An empty address passes unless it is required. Otherwise the user is told why it is
        /// refused.
        /// </summary>
        public static bool IsValidWebUrlWithMessage(string url, bool isRequired = true)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                if (!isRequired)
                {
                    return true;
                }

                UIManager.ShowValidationMessage(MsgResources.TheUrlIsRequired);
                return false;
            }

            var address = url.Trim();
            if (!address.Contains("://"))
            {
                address = "http://" + address;
            }

            if (Uri.TryCreate(address, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) && !string.IsNullOrEmpty(uri.Host) && !address.Contains(' '))
            {
                return true;
            }

            UIManager.ShowValidationMessage(MsgResources.TheUrlIsInvalid);
            return false;
        }
    }
}
