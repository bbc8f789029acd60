using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A line of the activity log of an entry or vault: an event, or an opened session from its
    /// start to its end.
    /// </summary>
    [Serializable]
    public class ConnectionLogEntity
    {
        public bool CanModify { get; set; }

        public Guid? ConnectionID { get; set; }

        public string ConnectionName { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime? EndDateTime { get; set; }

        public DateTime? EndDateTimeUTC { get; set; }

        public Guid ID { get; set; }

        public string LoggedUserName { get; set; }

        public string Message { get; set; }

        public Guid? RepositoryID { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime StartDateTimeUTC { get; set; }

        public string Username { get; set; }
    }
}
