// Stand-in for the browser sign-in to the Hub's sign-in service (Business.WebAuthentication): the account signed in.
namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    /// <summary>
    /// The account signed in, with its private key encrypted to the public key of the sign-in,
    /// base64url.
    /// </summary>
    public class WebAuthenticationUser
    {
        public string PrivateKeyBase64Url { get; set; }
    }
}
