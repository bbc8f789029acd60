using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// One run of a backup job of a server.
    /// </summary>
    [Serializable]
    public class BackupLogEntity
    {
        public DateTime Date { get; set; }

        public string Message { get; set; }
    }
}
