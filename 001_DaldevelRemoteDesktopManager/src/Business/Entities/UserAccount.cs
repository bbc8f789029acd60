// The Hub files also name this class UserAccountEntity.
global using UserAccountEntity = Daldevel.RemoteDesktopManager.Business.Entities.UserAccount;
using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The account details of a user.
    /// </summary>
    [Serializable]
    public class UserAccount
    {
        public string Email { get; set; }

        public DateTime CreationDate { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// The user has a private vault of the user's own.
        /// </summary>
        public bool HasPrivateVault { get; set; }

        public Guid ID { get; set; }

        public DateTime ModifiedDate { get; set; }
    }
}
