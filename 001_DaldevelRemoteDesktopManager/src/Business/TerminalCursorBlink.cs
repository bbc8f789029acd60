/*
 * Cursor blink setting of a terminal; Default, value zero, applies when unset.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalCursorBlink
    {
        Default,
    }
}
