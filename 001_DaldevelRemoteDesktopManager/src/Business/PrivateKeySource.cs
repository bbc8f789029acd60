// The business files also name this enum PrivateKeyType.
global using PrivateKeyType = Daldevel.RemoteDesktopManager.Business.PrivateKeySource;

namespace Daldevel.RemoteDesktopManager.Business
{
    public enum PrivateKeySource
    {
        None,
        Data,
        File,
        Connection,
        ConnectionOverride,
        Search,
        MyPersonalKey,
        PrivateKeyBase64,
    }
}
