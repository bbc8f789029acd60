/*
 * Forwards the caller's own WebRequest instance to ProxyService.ApplyProxy.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using System.Net;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class ProxyManager
    {
        internal static void ApplyProxy(WebRequest request)
            => ProxyService.ApplyProxy(request);
    }
}
