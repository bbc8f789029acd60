// Stand-in for the update service: the latest version of the program and the address of its release-history page, read from $XDG_DATA_HOME/Client/Update.json.
using System;
using System.IO;
using System.Text.Json;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.Update
{
    /// <summary>
    /// Asks the update service for the latest version of the program. Here the service is the
    /// file <c>$XDG_DATA_HOME/Client/Update.json</c> (see README), such as
    /// <c>{ "Version": "2025.1.0", "VersionHistoryUrl": "history.html" }</c>; an address that is
    /// not absolute is taken from the file's folder. Without the file there is no update.
    /// </summary>
    public static class UpdateClient
    {
        public static string FileName => Path.Combine(FileService.LocalApplicationDirectory, "Update.json");

        /// <summary>
        /// The latest version and the address of its release history; null when there is none.
        /// </summary>
        public static LatestVersion GetLatestVersion()
        {
            if (!File.Exists(FileName))
            {
                return null;
            }

            var latest = JsonSerializer.Deserialize<LatestVersion>(File.ReadAllText(FileName));
            latest.VersionHistoryUrl = new Uri(new Uri(FileName), latest.VersionHistoryUrl ?? string.Empty).AbsoluteUri;
            return latest;
        }
    }

    /// <summary>
    /// The answer of the update service.
    /// </summary>
    public class LatestVersion
    {
        public Version Version { get; set; }

        public string VersionHistoryUrl { get; set; }
    }
}
