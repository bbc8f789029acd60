using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What this program can hold.
    /// </summary>
    public class ApplicationDescriptor
    {
        /// <summary>
        /// True for a kind of entry this program knows; the root of a data source is no entry.
        /// </summary>
        public bool IsValidConnectionType(ConnectionType connectionType)
            => Enum.IsDefined(connectionType) && connectionType != ConnectionType.Root;

        /// <summary>
        /// The platform this program runs on, as told to servers.
        /// </summary>
        public ClientPlatform ClientPlatform => ClientPlatform.Linux;

        /// <summary>
        /// The page the licensed editions are downloaded from.
        /// </summary>
        public string WebSiteDownload => "https://downloads.example/linux";

        /// <summary>
        /// The page the free edition is downloaded from.
        /// </summary>
        public string WebSiteDownloadFree => "https://downloads.example/linux/free";
    }
}
