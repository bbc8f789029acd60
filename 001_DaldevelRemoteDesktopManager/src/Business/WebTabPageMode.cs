namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether the embedded browser of a web entry shows its tabs.
    /// </summary>
    public enum WebTabPageMode
    {
        Default,
        Visible,
        Hidden,
    }
}
