namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// When the tree shows the shortcut marks over entry icons.
    /// </summary>
    public enum ShortcutOverlayMode
    {
        Default,
        Always,
        Never,
    }
}
