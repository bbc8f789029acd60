// Stand-in for the Keeper SDK (KeeperSecurity.Authentication), written from the program's callers only.
using System.Threading.Tasks;

namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// Where the second factor of a sign-in comes from.
    /// </summary>
    public enum TwoFactorChannel
    {
        Other,
        Authenticator,
        TextMessage,
        DuoSecurity,
        KeeperDNA,
        SecurityKey,
    }

    /// <summary>
    /// The requests a push channel can send; the Duo ones spelt as the program spells them.
    /// </summary>
    public enum TwoFactorPushAction
    {
        None,
        DuoPush,
        DuoSms,
        DuoVoice,
        TextMessage,
        KeeperDna,
        Email,
        SecurityKey,
    }

    /// <summary>
    /// How long a passed second factor is remembered on this device, in hours.
    /// </summary>
    public enum TwoFactorDuration
    {
        EveryLogin = 0,
        Every12Hours = 12,
        EveryDay = 24,
        Every30Days = 720,
        Forever = 9999,
    }

    /// <summary>
    /// A second-factor channel of the account.
    /// </summary>
    public interface ITwoFactorChannelInfo
    {
        TwoFactorChannel Channel { get; }
    }

    /// <summary>
    /// A channel that takes a code; a wrong code throws <see cref="KeeperApiException"/>.
    /// </summary>
    public interface ITwoFactorAppCodeInfo : ITwoFactorChannelInfo
    {
        Task InvokeTwoFactorCodeAction(string code);
    }

    /// <summary>
    /// A channel that can remember the passed second factor for a while.
    /// </summary>
    public interface ITwoFactorDurationInfo : ITwoFactorChannelInfo
    {
        TwoFactorDuration Duration { get; set; }
    }

    /// <summary>
    /// A channel that sends a request (a push, a text, a call) the user answers elsewhere.
    /// </summary>
    public interface ITwoFactorPushInfo : ITwoFactorChannelInfo
    {
        TwoFactorPushAction[] SupportedActions { get; }

        Task InvokeTwoFactorPushAction(TwoFactorPushAction action);
    }
}
