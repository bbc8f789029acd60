// Stand-in for the Keeper SDK (KeeperSecurity.Authentication), written from the program's callers only.
using System.Threading.Tasks;

namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// Asks for the account's password; a wrong one throws <see cref="KeeperAuthFailed"/>.
    /// </summary>
    public interface IPasswordInfo
    {
        string Username { get; }

        Task InvokePasswordActionDelegate(string password);
    }
}
