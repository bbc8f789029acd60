namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The state an entry is in for its users.
    /// </summary>
    public enum ConnectionStateType
    {
        None,
        CheckOut,
        LockEdit,
        Running,
    }
}
