using System.Globalization;

namespace Daldevel.RemoteDesktopManager.BusinessManager
{
    /// <summary>
    /// Takes a "host:port" text apart. A host of several colons (IPv6) has a port only when it is
    /// written in brackets, "[::1]:22".
    /// </summary>
    public static class HelperService
    {
        /// <summary>
        /// The port of the text, or <paramref name="defaultPort"/> when it has none.
        /// </summary>
        public static int ExtractPort(string host, int defaultPort = -1)
        {
            var index = GetPortSeparatorIndex(host);
            return index >= 0 && int.TryParse(host.Substring(index + 1), NumberStyles.None, CultureInfo.InvariantCulture, out var port) ? port : defaultPort;
        }

        /// <summary>
        /// The text without its port.
        /// </summary>
        public static string TrimPort(string host)
        {
            var index = GetPortSeparatorIndex(host);
            return index >= 0 ? host.Substring(0, index) : host;
        }

        private static int GetPortSeparatorIndex(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return -1;
            }

            var index = host.LastIndexOf(':');
            if (index < 0 || index == host.Length - 1)
            {
                return -1;
            }

            if (host.IndexOf(':') != index && !(host.StartsWith("[") && host[index - 1] == ']'))
            {
                return -1;
            }

            foreach (var c in host.Substring(index + 1))
            {
                if (!char.IsDigit(c))
                {
                    return -1;
                }
            }

            return index;
        }
    }
}
