/*
 * Names the X11 authentication protocols; MitMagicCookie1 is the only member, value 0.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum X11AuthenticationProtocol
    {
        MitMagicCookie1,
    }
}
