// Stand-in for the Keeper SDK (KeeperSecurity.Authentication), written from the program's callers only.
using System.Threading.Tasks;

namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// Who shares the account's data key with a new single sign-on device.
    /// </summary>
    public enum DataKeyShareChannel
    {
        KeeperPush,
        AdminApproval,
    }

    /// <summary>
    /// A way to ask for the data key; the sign-in goes on once it is shared.
    /// </summary>
    public interface IDataKeyChannelInfo
    {
        DataKeyShareChannel Channel { get; }

        Task InvokeGetDataKeyAction();
    }
}
