using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The profile of a user: the names shown.
    /// </summary>
    [Serializable]
    public class UserProfileEntity
    {
        public DateTime CreationDate { get; set; }

        public string FirstName { get; set; }

        public Guid ID { get; set; }

        public string LastName { get; set; }

        public Guid UserID { get; set; }
    }
}
