/*
 * Kinds of terminal search; Include, the only member, is the default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum SSHTerminalSearchType
    {
        Include,
    }
}
