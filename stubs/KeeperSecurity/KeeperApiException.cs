// Stand-in for the Keeper SDK (KeeperSecurity.Authentication), written from the program's callers only.
using System;

namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// The Keeper service refused a request; <see cref="Code"/> tells why.
    /// </summary>
    public class KeeperApiException : Exception
    {
        public KeeperApiException(string code, string message) : base(message)
        {
            this.Code = code;
        }

        public string Code { get; }
    }

    /// <summary>
    /// The password given does not open the account.
    /// </summary>
    public class KeeperAuthFailed : Exception
    {
        public KeeperAuthFailed() : base("The password is not valid.")
        {
        }
    }
}
