/*
 * Terminal disconnect action; Default is value zero, so unset fields hold it.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum TerminalDisconnectAction
    {
        Default,
    }
}
