using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Checks whether hosts and servers answer.
    /// </summary>
    public static class PingService
    {
        /// <summary>
        /// With a port, true when the host accepts a TCP connection on it in time; without one,
        /// true when the host answers an ICMP echo.
        /// </summary>
        public static bool IsOnline(IsOnlineParameter parameters)
        {
            if (string.IsNullOrWhiteSpace(parameters?.Host))
            {
                return false;
            }

            try
            {
                if (parameters.Port > 0)
                {
                    using var client = new TcpClient();
                    return client.ConnectAsync(parameters.Host, parameters.Port).Wait(parameters.TimeoutInMilliseconds) && client.Connected;
                }

                using var ping = new Ping();
                return ping.Send(parameters.Host, parameters.TimeoutInMilliseconds).Status == IPStatus.Success;
            }
            catch (Exception exception) when (exception is SocketException || exception is PingException || exception is AggregateException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the server at the URL gives any HTTP answer, an error status included.
        /// </summary>
        public static bool IsUrlOnline(string url)
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using var response = client.Send(new HttpRequestMessage(HttpMethod.Head, url));
                return true;
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is TaskCanceledException || exception is InvalidOperationException || exception is UriFormatException)
            {
                return false;
            }
        }
    }
}
