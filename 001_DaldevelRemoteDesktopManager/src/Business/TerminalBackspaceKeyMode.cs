/*
 * Backspace key mode of a terminal; ASCII_DEL, value zero, is the default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalBackspaceKeyMode
    {
        ASCII_DEL,
    }
}
