// Stand-in for the Keeper SDK (KeeperSecurity.Authentication), written from the program's callers only.
using System.Threading;
using System.Threading.Tasks;

namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// The program's side of a sign-in: each method is called when the sign-in needs a step from
    /// the user and returns true to go on, false to give the sign-in up.
    /// </summary>
    public interface IAuthUI
    {
        Task<bool> WaitForDeviceApproval(IDeviceApprovalChannelInfo[] channels, CancellationToken token);

        Task<bool> WaitForTwoFactorCode(ITwoFactorChannelInfo[] channels, CancellationToken token);

        Task<bool> WaitForUserPassword(IPasswordInfo passwordInfo, CancellationToken token);
    }

    /// <summary>
    /// Marks a sign-in UI that also takes the sign-in's notices. The stand-in sends none.
    /// </summary>
    public interface IAuthCallback
    {
    }

    /// <summary>
    /// The steps of a single sign-on: the identity provider's token and the data key a new device
    /// needs.
    /// </summary>
    public interface IAuthSsoUI
    {
        Task<bool> WaitForDataKey(IDataKeyChannelInfo[] channels, CancellationToken token);

        Task<bool> WaitForSsoToken(ISsoTokenActionInfo actionInfo, CancellationToken token);
    }

    /// <summary>
    /// Told the page that ends the single sign-on session when the user signs out.
    /// </summary>
    public interface ISsoLogoutCallback
    {
        void SsoLogoutUrl(string url);
    }
}
