/*
 * Font quality of a terminal; Default, value zero, holds when unset.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalFontQuality
    {
        Default,
    }
}
