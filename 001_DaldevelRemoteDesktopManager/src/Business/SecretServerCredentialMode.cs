/*
 * Credential modes, Default and PrivateKey; Default is 0, so unset values take it.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum SecretServerCredentialMode
    {
        Default,
        PrivateKey,
    }
}
