using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a Google Drive entry: its account (or the user's account settings) and
    /// how the files are shown.
    /// </summary>
    [Serializable]
    public class GoogleDriveConnection
    {
        /// <summary>
        /// True until the entry is saved from its editor for the first time.
        /// </summary>
        public bool FirstSave { get; set; } = true;

        public string LocalPath { get; set; }

        /// <summary>
        /// The token the account was validated with; empty when it is not validated.
        /// </summary>
        public string RefreshToken { get; set; }

        public bool ShowFilesInTreeView { get; set; }

        public bool ShowLocalFiles { get; set; }

        /// <summary>
        /// The user name comes from a credential entry.
        /// </summary>
        public bool UseCredentialRepository { get; set; }

        public bool UseMyAccountSettings { get; set; }

        public string UserName { get; set; }
    }
}
