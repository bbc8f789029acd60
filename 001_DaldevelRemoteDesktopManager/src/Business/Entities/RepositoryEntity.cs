using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A vault of a server: a set of entries with its own permissions.
    /// </summary>
    [Serializable]
    public class RepositoryEntity
    {
        public string Description { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}
