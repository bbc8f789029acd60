using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A backup job of a server.
    /// </summary>
    [Serializable]
    public class BackupJobEntity
    {
        public Guid ID { get; set; }
    }
}
