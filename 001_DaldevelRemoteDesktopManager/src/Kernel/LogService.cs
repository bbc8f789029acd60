using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Writes the application log, one line a message, to <see cref="FileService.LogFileName"/>.
    /// Errors are always written; debug messages only at the level the options ask for.
    /// </summary>
    public static class LogService
    {
        private static readonly object FileLock = new object();

        public static void LogDebug(string message, DebugLevel level)
        {
            if (OptionService.Options.IsDebugLevel(level))
            {
                Write("DEBUG", message);
            }
        }

        public static void LogError(string message) => Write("ERROR", message);

        public static void LogError(Exception exception) => Write("ERROR", exception.ToString());

        private static void Write(string kind, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{kind}] {message}{Environment.NewLine}";
            lock (FileLock)
            {
                try
                {
                    File.AppendAllText(FileService.LogFileName, line);
                }
                catch (IOException)
                {
                    // A log that cannot be written must not stop the program.
                }
            }
        }
    }
}
