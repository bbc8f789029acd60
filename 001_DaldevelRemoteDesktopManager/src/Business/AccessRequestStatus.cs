namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The state of a request for temporary access to an entry.
    /// </summary>
    public enum AccessRequestStatus
    {
        Pending,
        Approved,
        Denied,
        Cancelled,
    }
}
