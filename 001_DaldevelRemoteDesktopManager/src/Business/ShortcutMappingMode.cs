/*
 * Shortcut mapping mode; Default is value zero, what unset fields hold.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum ShortcutMappingMode
    {
        Default,
    }
}
