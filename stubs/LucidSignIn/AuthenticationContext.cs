// Stand-in for the browser sign-in to the Hub's sign-in service (Business.WebAuthentication): where and how to sign in.
namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    /// <summary>
    /// The sign-in service to use, and whether a window may be shown.
    /// </summary>
    public class AuthenticationContext
    {
        public AuthenticationContext(string authority, bool windowless)
        {
            this.Authority = authority;
            this.Windowless = windowless;
        }

        public string Authority { get; }

        public bool Windowless { get; }
    }
}
