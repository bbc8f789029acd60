namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The sub-group of a remote session type.
    /// </summary>
    public enum ConnectionRemoteConnectionCategory
    {
        Other,
        Web,
    }
}
