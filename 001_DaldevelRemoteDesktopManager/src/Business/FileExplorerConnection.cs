using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a file explorer entry.
    /// </summary>
    [Serializable]
    public class FileExplorerConnection
    {
        public string Domain { get; set; }

        public string Folder { get; set; }

        public string Host { get; set; }

        public string Password { get; set; }

        public string UserName { get; set; }
    }
}
