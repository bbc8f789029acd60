using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A role of a server: a group of users sharing the same rights and vaults.
    /// </summary>
    [Serializable]
    public class RoleEntity : UserEntity
    {
    }
}
