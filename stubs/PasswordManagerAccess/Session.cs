// Stand-in for the 1Password web client (PasswordManagerAccess.OnePassword): the signed-in session of an account.
namespace PasswordManagerAccess.OnePassword
{
    /// <summary>
    /// A signed-in 1Password account: where it lives and who signed in.
    /// </summary>
    public class Session
    {
        internal Session(string domain, string username)
        {
            this.Domain = domain;
            this.Username = username;
        }

        public string Domain { get; }

        public string Username { get; }
    }
}
