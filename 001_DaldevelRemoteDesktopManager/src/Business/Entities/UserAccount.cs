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
    }
}
