using Daldevel.RemoteDesktopManager.Business.Interfaces;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The security provider of a data source without a key of its own: entries are saved as they
    /// are.
    /// </summary>
    public class NoSecurityProvider : ISecurityProvider
    {
        public string Decrypt(string value) => value;

        public string Encrypt(string value) => value;
    }
}
