/*
 * Overwrite mode of a terminal log; Ask, value zero, is the default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalLogOverwriteMode
    {
        Ask,
    }
}
