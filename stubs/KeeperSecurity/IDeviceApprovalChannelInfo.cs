// Stand-in for the Keeper SDK (KeeperSecurity.Authentication), written from the program's callers only.
using System.Threading.Tasks;

namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// How a new device gets approved.
    /// </summary>
    public enum DeviceApprovalChannel
    {
        Email,
        KeeperPush,
        TwoFactorAuth,
    }

    /// <summary>
    /// A way to approve this device.
    /// </summary>
    public interface IDeviceApprovalChannelInfo
    {
        DeviceApprovalChannel Channel { get; }
    }

    /// <summary>
    /// A channel that sends the approval request (an e-mail, a notice to the account's other
    /// devices, a second-factor code).
    /// </summary>
    public interface IDeviceApprovalPushInfo : IDeviceApprovalChannelInfo
    {
        Task InvokeDeviceApprovalPushAction();
    }

    /// <summary>
    /// A channel whose request carries a code the user types back; a wrong code throws
    /// <see cref="KeeperApiException"/>.
    /// </summary>
    public interface IDeviceApprovalOtpInfo : IDeviceApprovalChannelInfo
    {
        Task InvokeDeviceApprovalOtpAction(string code);
    }
}
