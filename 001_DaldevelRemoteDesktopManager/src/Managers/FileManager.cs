/*
 * Static facade over FileService that exposes the application, data source, offline and temp
 * directory paths, along with file name, hash, size and MIME helpers. Each property reads the
 * service value again on every access. Each method forwards its arguments unchanged, optional
 * defaults included.
 */
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class FileManager
    {
        internal static string ApplicationDirectory => FileService.ApplicationDirectory;

        internal static string CurrentDataSourceDirectory => FileService.CurrentDataSourceDirectory;

        internal static string CurrentOptionFileName => FileService.CurrentOptionFileName;

        internal static string DataSourceDefaultDirectory => FileService.DataSourceDefaultDirectory;

        internal static string DefaultConfigurationFileName => FileService.DefaultConfigurationFileName;

        internal static string LocalApplicationDirectory => FileService.LocalApplicationDirectory;

        internal static string OfflineDataDirectory => FileService.OfflineDataDirectory;

        internal static string RepositoriesFileName => FileService.RepositoriesFileName;

        internal static string TempDirectory => FileService.TempDirectory;

        internal static string GetDataSourceDirectory(BaseConnectionDataSource dataSource)
            => FileService.GetDataSourceDirectory(dataSource);

        internal static string GetFileMD5Hash(string filename)
            => FileService.GetFileMD5Hash(filename);

        /// <summary>
        /// Takes and returns decimal. DocumentTypeManager calls the underlying
        /// FileService.GetFileSizeInMB directly and appends " MB" itself, so the unit text is added
        /// by callers.
        /// </summary>
        internal static decimal GetFileSizeInMB(decimal bytes)
            => FileService.GetFileSizeInMB(bytes);

        internal static string GetFullPath(string fileName)
            => FileService.GetFullPath(fileName);

        internal static string GetImageNameFromDefaultDirectory(string filename)
            => FileService.GetImageNameFromDefaultDirectory(filename);

        internal static string GetMIMEType(string fileName)
            => FileService.GetMIMEType(fileName);

        /// <summary>
        /// dataSource defaults to null and is forwarded as null, and the service decides which
        /// directory that gives; OfflineDataDirectory above is a separate property.
        /// </summary>
        internal static string GetOfflineDataDirectory(BaseConnectionDataSource dataSource = null)
            => FileService.GetOfflineDataDirectory(dataSource);

        internal static string[] GetOfflineDataFileNames()
            => FileService.GetOfflineDataFileNames();

        /// <summary>
        /// The defaults, null for extension and false for isMeta, are forwarded as is, so leaving
        /// them out is the same as passing null and false.
        /// </summary>
        internal static string GetOfflineFileName(BaseConnectionDataSource connectionDataSource, string extension = null, bool isMeta = false)
            => FileService.GetOfflineFileName(connectionDataSource, extension, isMeta);

        internal static string ReplaceInvalidChars(string name)
            => FileService.ReplaceInvalidChars(name);
    }
}
