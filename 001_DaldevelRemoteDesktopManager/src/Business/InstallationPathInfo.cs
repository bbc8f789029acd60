namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where the program of a type is installed and how to find it: the setting that keeps its
    /// path, the folder and file looked for, and where to get it.
    /// </summary>
    public class InstallationPathInfo
    {
        public InstallationPathInfo(string installationPath, string applicationName, ConnectionType connectionType, string settingName, string defaultFolder, string fileName, string description, string category, string downloadUrl, string svgName)
            : this(installationPath, applicationName, connectionType, settingName, defaultFolder, fileName, description, category, downloadUrl, svgName, false, false, false, applicationName)
        {
        }

        public InstallationPathInfo(string installationPath, string applicationName, ConnectionType connectionType, string settingName, string defaultFolder, string fileName, string description, string category, string downloadUrl, string svgName, bool isFolder, bool isDefault, bool isOptional, string processName)
        {
            this.InstallationPath = installationPath;
            this.ApplicationName = applicationName;
            this.ConnectionType = connectionType;
            this.SettingName = settingName;
            this.DefaultFolder = defaultFolder;
            this.FileName = fileName;
            this.Description = description;
            this.Category = category;
            this.DownloadUrl = downloadUrl;
            this.SvgName = svgName;
            this.IsFolder = isFolder;
            this.IsDefault = isDefault;
            this.IsOptional = isOptional;
            this.ProcessName = processName;
        }

        public string ApplicationName { get; }

        public string Category { get; }

        public ConnectionType ConnectionType { get; }

        public string DefaultFolder { get; }

        public string Description { get; }

        public string DownloadUrl { get; }

        public string FileName { get; }

        /// <summary>
        /// The path the user set; empty means the default folder and file name.
        /// </summary>
        public string InstallationPath { get; set; }

        public bool IsDefault { get; }

        public bool IsFolder { get; }

        public bool IsOptional { get; }

        public string ProcessName { get; }

        public string SettingName { get; }

        public string SvgName { get; }

        /// <summary>
        /// The path the program is started from.
        /// </summary>
        public string GetPath()
            => string.IsNullOrEmpty(this.InstallationPath)
                ? System.IO.Path.Combine(this.DefaultFolder ?? string.Empty, this.FileName ?? string.Empty)
                : this.InstallationPath;
    }
}
