/*
 * Sign-in modes of a Bitwarden credential, valued 0, 1 and 2 in declared order.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum BitwardenAuthenticationMode
    {
        BrowserAccount,
        Browser_Account,
        ApiKey,
    }
}
