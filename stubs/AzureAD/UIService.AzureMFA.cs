// Stand-in for the Azure MFA set-up, an outside sign-in service: the account is taken as set up once it is named.
namespace Daldevel.RemoteDesktopManager.Kernel
{
    using Daldevel.RemoteDesktopManager.Business;

    /// <summary>
    /// The set-up of Azure multi-factor sign-in, which Azure AD does for the account.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// True when the account to set up is named; Azure AD then asks its user for the second
        /// factor at sign-in.
        /// </summary>
        public static bool ConfigureAzureMFA(TwoFactorInfo info, bool canConfigureLater)
            => info != null && !string.IsNullOrEmpty(info.AccountName);
    }
}
