using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A request for temporary access to an entry, and the answer given to it.
    /// </summary>
    [Serializable]
    public class AccessRequestEntity
    {
        public string AuthorizedBy { get; set; }

        public Guid ConnectionID { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public Guid ID { get; set; }

        /// <summary>
        /// The approver who holds the request while deciding on it; empty when none.
        /// </summary>
        public string LockedBy { get; set; }

        public string Message { get; set; }

        public Guid RepositoryID { get; set; }

        public AccessRequestAction RequestedAction { get; set; }

        /// <summary>
        /// How long the access asked for lasts; empty when it has no end.
        /// </summary>
        public string RequestedDurationDisplay => (this.ExpirationDate - this.CreationDate)?.ToString(@"d\.hh\:mm") ?? string.Empty;

        public string RequestedLoggedUserName { get; set; }

        public string ResponseMessage { get; set; }

        public AccessRequestStatus Status { get; set; }
    }

    /// <summary>
    /// What a temporary access request asks to do with the entry.
    /// </summary>
    public enum AccessRequestAction
    {
        Open,
        ViewPassword,
    }
}
