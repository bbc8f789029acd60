using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The state of an entry: checked out, locked for edit or opened, by whom.
    /// </summary>
    public class ConnectionStateInformation
    {
        public Guid ConnectionID { get; set; }

        public Guid RepositoryID { get; set; }

        public ConnectionStateType State { get; set; }

        public Guid UserID { get; set; }
    }
}
