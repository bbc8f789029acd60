/*
 * Cursor shape of a terminal; Line, value zero, is the default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalCursorType
    {
        Line,
    }
}
