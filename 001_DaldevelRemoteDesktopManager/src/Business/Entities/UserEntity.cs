using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A user of a data source.
    /// </summary>
    public class UserEntity
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}
