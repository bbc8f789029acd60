namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What to check for a host: with a port, that it accepts a TCP connection on that port;
    /// without one, that it answers an ICMP echo.
    /// </summary>
    public class IsOnlineParameter
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public int TimeoutInMilliseconds { get; set; } = 2000;
    }
}
