using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Checks that a host or a web address answers.
    /// </summary>
    public static class PingService
    {
        /// <summary>
        /// With a port: a TCP connection is accepted there; without: the host answers an ICMP echo.
        /// </summary>
        public static bool IsOnline(IsOnlineParameter parameters)
        {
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
            catch (Exception ex) when (ex is SocketException || ex is PingException || ex is AggregateException || ex is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the address answers an HTTP request, whatever the answer.
        /// </summary>
        public static bool IsUrlOnline(string url)
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using var response = client.Send(new HttpRequestMessage(HttpMethod.Head, url));
                return true;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is System.Threading.Tasks.TaskCanceledException || ex is InvalidOperationException || ex is UriFormatException)
            {
                return false;
            }
        }
    }
}
