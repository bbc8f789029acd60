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

        /// <summary>
        /// The user may reveal the protected passwords of entries.
        /// </summary>
        public bool AllowRevealPassword { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsAdministrator
        {
            get => this.UserSecurity.IsAdministrator;
            set => this.UserSecurity.IsAdministrator = value;
        }

        public string[] Roles { get; set; } = new string[0];

        /// <summary>
        /// What lists of users and roles keep of the user: its ID.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Guid Key => this.ID;

        public UserProfileEntity UserProfile { get; set; } = new UserProfileEntity();
    }
}
