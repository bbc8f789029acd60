// Stand-in for the Keeper SDK (KeeperSecurity.Authentication), written from the program's callers only.
using System.Threading.Tasks;

namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// The identity provider's sign-in page and where its token goes.
    /// </summary>
    public interface ISsoTokenActionInfo
    {
        string SsoLoginUrl { get; }

        Task InvokeSsoTokenAction(string token);
    }
}
