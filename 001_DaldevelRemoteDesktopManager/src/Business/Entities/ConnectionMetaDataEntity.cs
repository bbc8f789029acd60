using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The plain facts of an entry that a server keeps beside its encrypted data.
    /// </summary>
    [Serializable]
    public class ConnectionMetaDataEntity
    {
        public ConnectionType ConnectionType { get; set; }

        public string Group { get; set; }

        public string Name { get; set; }
    }
}
