/*
 * Keypad mode of a terminal; None, value zero, is the default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalKeypadMode
    {
        None,
    }
}
