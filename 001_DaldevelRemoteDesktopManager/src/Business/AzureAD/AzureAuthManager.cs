/*
 * Forwards Azure sign-in setup (web server info, cache path, prompt flag, interactive mode) and
 * sign-out straight to AzureAuthService, adding no logic of its own.
 */
namespace Daldevel.RemoteDesktopManager.Business.AzureAD { using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;
 internal static class AzureAuthManager { internal static void Initialize(WebServerInfo wsi, string cachePath, bool alwaysPrompt, AzureInteractiveMode azureInteractiveMode) { AzureAuthService.Initialize(wsi, cachePath, alwaysPrompt, azureInteractiveMode); } internal static void LogOut() { AzureAuthService.LogOut(); } } }
