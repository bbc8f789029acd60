namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the entries of a data source are backed up.
    /// </summary>
    public enum BackupConnectionType
    {
        NoBackup,

        /// <summary>
        /// The backup of earlier versions, no longer offered.
        /// </summary>
        Legacy,

        /// <summary>
        /// An export file in a folder, protected by a master key.
        /// </summary>
        Export,

        /// <summary>
        /// A data source of the user's online account.
        /// </summary>
        Online,
    }
}
