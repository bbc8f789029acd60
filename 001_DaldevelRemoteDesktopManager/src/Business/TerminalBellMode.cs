/*
 * Bell mode of a terminal; Beep, value zero, is what unset fields hold.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalBellMode
    {
        Beep,
    }
}
