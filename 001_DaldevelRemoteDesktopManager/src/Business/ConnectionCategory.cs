namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The group a session type is listed under.
    /// </summary>
    public enum ConnectionCategory
    {
        Other,
        Remote,
        FileExplorer,
        Management,
        OS,
    }
}
