// Stand-in for the Keeper SDK (KeeperSecurity.Configuration), written from the program's callers only.
using System.Collections.Generic;

namespace KeeperSecurity.Configuration
{
    /// <summary>
    /// Encrypts and decrypts the secret values of the configuration (the device's token).
    /// </summary>
    public interface IConfigurationProtection
    {
        string Protect(string data);

        string Unprotect(string data);
    }

    /// <summary>
    /// The protections the configuration may be kept with, by name.
    /// </summary>
    public class ConfigurationProtectionFactory
    {
        private readonly Dictionary<string, IConfigurationProtection> protections = new Dictionary<string, IConfigurationProtection>();

        public void RegisterProtection(string name, IConfigurationProtection protection)
        {
            this.protections[name] = protection;
        }

        /// <summary>
        /// The protection registered under the name, or null.
        /// </summary>
        public IConfigurationProtection Resolve(string name)
            => name != null && this.protections.TryGetValue(name, out var protection) ? protection : null;
    }
}
