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
    }
}
