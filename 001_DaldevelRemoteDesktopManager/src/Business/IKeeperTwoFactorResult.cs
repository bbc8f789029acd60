using System.Windows.Forms;
using KeeperSecurity.Authentication;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The answer of the Keeper two-factor window: OK with a code, Retry with a push request, or
    /// Cancel; the channel and remember duration chosen.
    /// </summary>
    public interface IKeeperTwoFactorResult
    {
        ITwoFactorChannelInfo ChannelInfo { get; }

        string Code { get; }

        DialogResult DialogResult { get; }

        TwoFactorDuration Duration { get; }

        TwoFactorPushAction PushAction { get; }
    }
}
