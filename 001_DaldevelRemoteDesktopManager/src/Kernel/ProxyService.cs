using System.Net;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Sends web requests through the proxy the system names (on Linux, the http_proxy and
    /// https_proxy variables), with the user's default credentials.
    /// </summary>
    public static class ProxyService
    {
        public static void ApplyProxy(WebRequest request)
        {
            var proxy = WebRequest.GetSystemWebProxy();
            proxy.Credentials = CredentialCache.DefaultCredentials;
            request.Proxy = proxy;
        }
    }
}
