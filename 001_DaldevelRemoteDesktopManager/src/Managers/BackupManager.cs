using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The ways of backing up a data source.
    /// </summary>
    static class BackupManager
    {
        private static readonly BackupDescriptor[] Descriptors =
        {
            new BackupDescriptor(BackupConnectionType.NoBackup),
            new BackupDescriptor(BackupConnectionType.Export),
            new BackupDescriptor(BackupConnectionType.Online),
        };

        internal static BackupDescriptor NoBackupDescriptor => Descriptors[0];

        /// <summary>
        /// The descriptor of the backup type; null for one no longer offered.
        /// </summary>
        internal static BackupDescriptor Find(BackupConnectionType backupConnectionType)
            => Descriptors.FirstOrDefault(d => d.BackupConnectionType == backupConnectionType);
    }
}
