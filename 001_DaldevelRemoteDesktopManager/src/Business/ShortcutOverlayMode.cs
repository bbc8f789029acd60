// The preferences pages name this enum without importing its namespace.
global using ShortcutOverlayMode = Daldevel.RemoteDesktopManager.Business.ShortcutOverlayMode;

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
