namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The states of entries: checked out, locked for edit, opened. Not supported unless a data source says so.
    /// </summary>
    public class StateSubDataSource : SubDataSource
    {
        public virtual bool IsSupported => false;

        /// <summary>
        /// The entry is checked out; with <paramref name="byCurrentUser"/>, by the signed-in user.
        /// </summary>
        public virtual bool IsCheckedOut(Connection connection, bool byCurrentUser) => false;
    }
}
