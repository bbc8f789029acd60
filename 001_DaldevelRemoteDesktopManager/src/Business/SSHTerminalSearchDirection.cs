/*
 * Search directions in a terminal; Down, the only member, is the default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum SSHTerminalSearchDirection
    {
        Down,
    }
}
