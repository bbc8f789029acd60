/*
 * Lists how a server can answer a sign-in, from plain success or failure through the second-factor
 * steps to account and subscription states. Failed comes first, so it is value zero, the default
 * an unset result holds.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The answer of a server to a sign-in.
    /// </summary>
    public enum ServerLoginResult
    {
        Failed,
        Success,
        GracePeriod,
        InvalidCredentials,
        TwoFactorRequired,
        TwoFactorConfigurationRequired,
        TwoFactorEmailRequired,
        TwoFactorSMSRequired,
        TwoFactorCannotConfigureEmail,
        TwoFactorCannotConfigureSMS,
        TwoFactorNotAllowedClientSide,
        SubscriptionExpired,
        InvalidSubscription,
        UserDisabled,
        UserNotApproved,
        UserLocked,
        AccessRefused,
        ServerNotResponding,
    }
}
