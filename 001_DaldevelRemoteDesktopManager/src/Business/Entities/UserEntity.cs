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

        public UserAccount UserAccount { get; set; } = new UserAccount();

        public UserSecurity UserSecurity { get; set; } = new UserSecurity();

        /// <summary>
        /// The name shown for the user: the full name when known, else the user name.
        /// </summary>
        public string Display { get; set; }
    }
}
