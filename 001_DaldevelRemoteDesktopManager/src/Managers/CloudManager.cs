using Daldevel.RemoteDesktopManager.Business.WebAuthentication;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The sign-in service of the Hub: the production one or the one of the test platform.
    /// </summary>
    static class CloudManager
    {
        private const string DevelopmentAuthority = "https://login.dev.daldevel.com";

        private const string ProductionAuthority = "https://login.daldevel.com";

        internal static AuthenticationContext CreateAuthenticationContext(LoginParameters loginParameters)
            => new AuthenticationContext(loginParameters.Authority, false);

        /// <summary>
        /// A sign-in that shows no window: it can only refresh tokens.
        /// </summary>
        internal static AuthenticationContext CreateAuthenticationContextWindowless(LoginParameters loginParameters)
            => new AuthenticationContext(loginParameters.Authority, true);

        internal static LoginParameters GetLoginParameters(bool isProd)
            => new LoginParameters { Authority = isProd ? ProductionAuthority : DevelopmentAuthority };
    }
}
