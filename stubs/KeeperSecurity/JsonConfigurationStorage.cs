// Stand-in for the Keeper SDK (KeeperSecurity.Configuration), written from the program's callers only.
using System;
using System.Linq;

namespace KeeperSecurity.Configuration
{
    /// <summary>
    /// What a sign-in keeps between runs.
    /// </summary>
    public interface IConfigurationStorage
    {
        string LastLogin { get; set; }

        string GetDeviceToken(string server);

        void SetDeviceToken(string server, string token);
    }

    /// <summary>
    /// Keeps the sign-in configuration in a <see cref="JsonConfigurationCache"/>; every change is
    /// written back at once.
    /// </summary>
    public class JsonConfigurationStorage : IConfigurationStorage
    {
        private readonly JsonConfigurationCache cache;

        public JsonConfigurationStorage(JsonConfigurationCache cache)
        {
            this.cache = cache;
        }

        public string LastLogin
        {
            get => this.cache.Load().LastLogin;
            set
            {
                var configuration = this.cache.Load();
                configuration.LastLogin = value;
                this.cache.Save(configuration);
            }
        }

        public string GetDeviceToken(string server)
        {
            var entry = this.cache.Load().Servers.FirstOrDefault(s => string.Equals(s.Server, server, StringComparison.OrdinalIgnoreCase));
            return entry == null ? null : this.cache.Unprotect(entry.DeviceToken, entry.Security);
        }

        public void SetDeviceToken(string server, string token)
        {
            var configuration = this.cache.Load();
            configuration.Servers.RemoveAll(s => string.Equals(s.Server, server, StringComparison.OrdinalIgnoreCase));
            configuration.Servers.Add(new JsonServerConfiguration
            {
                Server = server,
                DeviceToken = this.cache.Protect(token),
                Security = this.cache.SkipSecurity ? string.Empty : this.cache.SecurityAlgorithm,
            });
            configuration.LastServer = server;
            this.cache.Save(configuration);
        }
    }
}
