using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The program's folders and files, under the user's XDG folders: settings under
    /// $XDG_CONFIG_HOME, data under $XDG_DATA_HOME, caches under $XDG_CACHE_HOME.
    /// </summary>
    public static class FileService
    {
        /// <summary>
        /// The name of the program's folder in each XDG folder.
        /// </summary>
        public const string ApplicationFolderName = "Client";

        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".txt"] = "text/plain", [".log"] = "text/plain", [".csv"] = "text/csv", [".htm"] = "text/html", [".html"] = "text/html",
            [".xml"] = "application/xml", [".json"] = "application/json", [".rtf"] = "application/rtf", [".pdf"] = "application/pdf",
            [".zip"] = "application/zip", [".png"] = "image/png", [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".gif"] = "image/gif",
            [".bmp"] = "image/bmp", [".svg"] = "image/svg+xml", [".ico"] = "image/x-icon", [".avi"] = "video/x-msvideo", [".mp4"] = "video/mp4",
            [".msg"] = "application/vnd.ms-outlook", [".doc"] = "application/msword", [".xls"] = "application/vnd.ms-excel",
            [".docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            [".xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            [".rdp"] = "application/x-rdp", [".rdm"] = "application/xml",
        };

        /// <summary>
        /// The folder the program runs from.
        /// </summary>
        public static string ApplicationDirectory => AppContext.BaseDirectory;

        /// <summary>
        /// The folder of the program's settings.
        /// </summary>
        public static string ConfigurationDirectory => EnsureDirectory(Path.Combine(GetXdgDirectory("XDG_CONFIG_HOME", ".config"), ApplicationFolderName));

        public static string CurrentDataSourceDirectory => GetDataSourceDirectory(DataSourceService.DataSource);

        public static string CurrentOptionFileName => Path.Combine(ConfigurationDirectory, "Options.xml");

        public static string DataSourceDefaultDirectory => EnsureDirectory(Path.Combine(LocalApplicationDirectory, "DataSources"));

        /// <summary>
        /// The file of the sensitive options: the data sources and the local credentials.
        /// </summary>
        public static string DefaultConfigurationFileName => Path.Combine(ConfigurationDirectory, "Configuration.xml");

        /// <summary>
        /// The folder of the program's data, such as the default local database.
        /// </summary>
        public static string LocalApplicationDirectory => EnsureDirectory(Path.Combine(GetXdgDirectory("XDG_DATA_HOME", Path.Combine(".local", "share")), ApplicationFolderName));

        public static string LogFileName => Path.Combine(EnsureDirectory(Path.Combine(LocalApplicationDirectory, "Logs")), "Application.log");

        public static string OfflineDataDirectory => EnsureDirectory(Path.Combine(GetXdgDirectory("XDG_CACHE_HOME", ".cache"), ApplicationFolderName, "Offline"));

        public static string RepositoriesFileName => Path.Combine(CurrentDataSourceDirectory, "Repositories.xml");

        public static string TempDirectory => EnsureDirectory(Path.Combine(Path.GetTempPath(), ApplicationFolderName));

        public static string GetDataSourceDirectory(BaseConnectionDataSource dataSource)
            => dataSource == null ? DataSourceDefaultDirectory : EnsureDirectory(Path.Combine(DataSourceDefaultDirectory, dataSource.ID.ToString()));

        public static string GetFileMD5Hash(string filename)
        {
            using var stream = File.OpenRead(filename);
            return Convert.ToHexString(MD5.HashData(stream)).ToLowerInvariant();
        }

        public static decimal GetFileSizeInMB(decimal bytes) => Math.Round(bytes / (1024m * 1024m), 2);

        /// <summary>
        /// A relative name is taken from the data folder of the program.
        /// </summary>
        public static string GetFullPath(string fileName)
            => string.IsNullOrEmpty(fileName) ? fileName : Path.GetFullPath(Environment.ExpandEnvironmentVariables(fileName), LocalApplicationDirectory);

        public static string GetImageNameFromDefaultDirectory(string filename)
            => Path.Combine(EnsureDirectory(Path.Combine(LocalApplicationDirectory, "Images")), Path.GetFileName(filename));

        public static string GetMIMEType(string fileName)
            => MimeTypes.TryGetValue(Path.GetExtension(fileName ?? string.Empty), out var mimeType) ? mimeType : "application/octet-stream";

        public static string GetOfflineDataDirectory(BaseConnectionDataSource dataSource)
            => EnsureDirectory(Path.Combine(OfflineDataDirectory, (dataSource ?? DataSourceService.DataSource)?.ID.ToString() ?? string.Empty));

        public static string[] GetOfflineDataFileNames()
            => Directory.GetFiles(OfflineDataDirectory, "*", SearchOption.AllDirectories);

        /// <summary>
        /// The cache file of a data source: "{id}{extension}", or "{id}.meta{extension}" for its
        /// metadata. The extension defaults to ".db".
        /// </summary>
        public static string GetOfflineFileName(BaseConnectionDataSource connectionDataSource, string extension, bool isMeta)
        {
            extension = string.IsNullOrEmpty(extension) ? ".db" : (extension.StartsWith(".") ? extension : "." + extension);
            return Path.Combine(GetOfflineDataDirectory(connectionDataSource), connectionDataSource.ID + (isMeta ? ".meta" : string.Empty) + extension);
        }

        /// <summary>
        /// Replaces the characters a file name cannot hold with "_".
        /// </summary>
        public static string ReplaceInvalidChars(string name)
            => new string((name ?? string.Empty).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());

        private static string EnsureDirectory(string directory)
        {
            Directory.CreateDirectory(directory);
            return directory;
        }

        private static string GetXdgDirectory(string variable, string defaultUnderHome)
        {
            var directory = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(directory) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), defaultUnderHome) : directory;
        }
    }
}
