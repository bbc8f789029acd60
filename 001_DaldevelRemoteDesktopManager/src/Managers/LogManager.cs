using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes to the application log. A silent error is logged without telling the user.
    /// </summary>
    static class LogManager
    {
        internal static void LogDebug(string message, DebugLevel level = DebugLevel.Info)
            => LogService.LogDebug(message, level);

        /// <summary>
        /// Logs the exception as a debug message; with <paramref name="showError"/> it is an error.
        /// </summary>
        internal static void LogDebug(Exception exception, bool showError = false, bool silent = true)
        {
            if (showError)
            {
                LogService.LogError(exception);
            }
            else
            {
                LogService.LogDebug(exception.ToString(), DebugLevel.Info);
            }
        }

        internal static void LogDebugErrorWithoutErrorHandling(Exception exception)
            => LogService.LogDebug(exception.ToString(), DebugLevel.Info);

        internal static void LogError(string message) => LogService.LogError(message);

        internal static void LogError(Exception exception) => LogService.LogError(exception);

        internal static void LogSilentError(string message, bool silent = true) => LogService.LogError(message);

        internal static void LogSilentError(Exception exception, bool silent = true) => LogService.LogError(exception);
    }
}
