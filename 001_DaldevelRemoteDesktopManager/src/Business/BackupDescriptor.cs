using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One way of backing up a data source: its name, and what its settings need.
    /// </summary>
    public class BackupDescriptor
    {
        public BackupDescriptor(BackupConnectionType backupConnectionType)
        {
            this.BackupConnectionType = backupConnectionType;
        }

        public BackupConnectionType BackupConnectionType { get; }

        public string Name => LocalizationManager.GetEnumText(this.BackupConnectionType);

        /// <summary>
        /// True when the backup settings of the data source are complete; otherwise the user is
        /// told what is missing. An export needs a folder and a file name, an online backup the
        /// name of its online data source.
        /// </summary>
        public bool ValidateDataSource(BaseConnectionDataSource dataSource)
        {
            string message = null;
            switch (this.BackupConnectionType)
            {
                case BackupConnectionType.Export when string.IsNullOrWhiteSpace(dataSource.BackupDirectory):
                    message = MsgResources.TheBackupFolderIsRequired;
                    break;
                case BackupConnectionType.Export when string.IsNullOrWhiteSpace(dataSource.BackupFileName):
                    message = MsgResources.TheBackupFileNameIsRequired;
                    break;
                case BackupConnectionType.Online when string.IsNullOrWhiteSpace(dataSource.OnlineBackupDataSourceName):
                    message = MsgResources.TheBackupNameIsRequired;
                    break;
            }

            if (message == null)
            {
                return true;
            }

            UIManager.ShowValidationMessage(message);
            return false;
        }
    }
}
