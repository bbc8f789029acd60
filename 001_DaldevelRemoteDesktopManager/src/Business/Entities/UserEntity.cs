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

        /// <summary>
        /// The user may reveal the protected passwords of entries.
        /// </summary>
        public bool AllowRevealPassword { get; set; }

        public bool IsAdministrator { get; set; }

        public string[] Roles { get; set; } = new string[0];
    }
}
