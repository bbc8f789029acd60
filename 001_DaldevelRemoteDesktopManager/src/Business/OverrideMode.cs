/*
 * Lists two override modes, Copy and PrivateKeyOverride; Copy is 0, the default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum OverrideMode
    {
        Copy,
        PrivateKeyOverride,
    }
}
