using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Daldevel.Utils
{
    public static class NetworkUtils
    {
        /// <summary>
        /// The address this computer is seen from. Without a service to ask, it is the first
        /// IPv4 address of an interface that is up, other than the loopback; empty when none.
        /// </summary>
        public static string GetPublicIPAddress()
            => NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? string.Empty;
    }
}
