// The Hub files also name this class UserSecurityEntity.
global using UserSecurityEntity = Daldevel.RemoteDesktopManager.Business.Entities.UserSecurity;
using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The rights of a user: administrator or not, and the vaults the user may open.
    /// </summary>
    [Serializable]
    public class UserSecurity
    {
        public Guid ID { get; set; }

        public bool IsAdministrator { get; set; }

        public List<RepositoryEntity> Repositories { get; set; } = new List<RepositoryEntity>();

        public RepositoryEntity[] GetRepositories() => this.Repositories.ToArray();

        public bool CanAdd { get; set; }

        public bool CanDelete { get; set; }

        public bool CanEdit { get; set; }

        /// <summary>
        /// The settings made for this user alone, such as the offline mode.
        /// </summary>
        public CustomSecurity CustomSecurityEntity { get; set; } = new CustomSecurity();

        public string LoginEmail { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The licence serials the data source gives the user.
        /// </summary>
        public UserSerial[] Serials { get; private set; } = new UserSerial[0];

        public void SetSerials(UserSerial[] serials) => this.Serials = serials ?? new UserSerial[0];
    }
}
