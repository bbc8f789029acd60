using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The states of entries: checked out, locked for edit, opened. Not supported unless a data source says so.
    /// </summary>
    public class StateSubDataSource : SubDataSource
    {
        public virtual bool IsSupported => false;

        /// <summary>
        /// An entry checked out by another user may be checked in.
        /// </summary>
        public virtual bool IsSupportedCheckInOverride => false;

        public virtual bool IsSupportedMarkAsClosedRunnings => false;

        public virtual bool CheckIn(Guid connectionID) => false;

        public virtual bool CheckOut(Connection connection, string comment, DateTime? expirationDate) => false;

        public virtual bool DeleteAllStatesFromConnection(Guid connectionID) => false;

        public virtual ConnectionStateInformation[] GetAllConnectionStates() => Array.Empty<ConnectionStateInformation>();

        /// <summary>
        /// The check-out of the entry, or null when it is not checked out.
        /// </summary>
        public virtual ConnectionStateInformationDetail GetCheckOut(string connectionID, bool canRetry = true) => null;

        public virtual ConnectionStateInformationDetail GetLockEdit(string connectionID) => null;

        public virtual bool LockEdit(Connection connection) => false;

        public virtual bool MarkAsClosed(Guid connectionID) => false;

        public virtual bool MarkAsClosedRunnings(Guid connectionID) => false;

        public virtual bool ReleaseLockEdit(Guid connectionID) => false;

        /// <summary>
        /// The entry is checked out (it has a check-out); with <paramref name="byCurrentUser"/>, by
        /// the signed-in user.
        /// </summary>
        public virtual bool IsCheckedOut(Connection connection, bool byCurrentUser)
            => this.GetCheckOut(connection.ID.ToString()) is { } checkOut && (!byCurrentUser || checkOut.UserID == Managers.SecurityManager.UserInfoID);
    }
}
