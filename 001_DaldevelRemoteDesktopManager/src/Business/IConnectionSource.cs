namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A set of entries that an action works on, such as the selection of the entry tree.
    /// </summary>
    public interface IConnectionSource
    {
        /// <summary>
        /// The entry the action is about; null when none is selected.
        /// </summary>
        Connection CurrentConnection { get; }
    }
}
