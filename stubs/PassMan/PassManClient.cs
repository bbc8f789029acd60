// Stand-in for the Pleasant Password Server client SDK: the two-factor fields the program sets, written from its callers.
namespace PassMan.Client
{
    /// <summary>
    /// A connection to a Pleasant Password Server. The server names the second factor it asks
    /// for; the program answers with the token.
    /// </summary>
    public class PassManClient
    {
        public string TwoFactorProvider { get; set; }

        public string TwoFactorToken { get; set; }
    }
}
