// Stand-in for the Azure AD sign-in service: it keeps the sign-in settings and clears its token cache on log-out.
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Signs users in with Azure AD. The sign-in itself is an outside service; this keeps the
    /// settings it would use and the file its tokens would be cached in.
    /// </summary>
    public static class AzureAuthService
    {
        public static bool AlwaysPrompt { get; private set; }

        public static string CachePath { get; private set; }

        public static AzureInteractiveMode InteractiveMode { get; private set; }

        public static WebServerInfo WebServerInfo { get; private set; }

        public static void Initialize(WebServerInfo webServerInfo, string cachePath, bool alwaysPrompt, AzureInteractiveMode azureInteractiveMode)
        {
            WebServerInfo = webServerInfo;
            CachePath = cachePath;
            AlwaysPrompt = alwaysPrompt;
            InteractiveMode = azureInteractiveMode;
        }

        /// <summary>
        /// Forgets the cached tokens.
        /// </summary>
        public static void LogOut()
        {
            if (!string.IsNullOrEmpty(CachePath) && File.Exists(CachePath))
            {
                File.Delete(CachePath);
            }
        }
    }
}
