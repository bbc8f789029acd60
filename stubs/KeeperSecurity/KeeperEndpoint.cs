// Stand-in for the Keeper SDK (KeeperSecurity.Authentication), written from the program's callers only.
namespace KeeperSecurity.Authentication
{
    /// <summary>
    /// The Keeper service a sign-in talks to, and the name this device gives itself there.
    /// </summary>
    public class KeeperEndpoint
    {
        public const string DefaultServer = "keepersecurity.com";

        public string DeviceName { get; set; }

        public string Server { get; set; } = DefaultServer;
    }
}
