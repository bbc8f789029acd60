// Stand-in for the Keeper SDK (KeeperSecurity.Configuration), written from the program's callers only.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace KeeperSecurity.Configuration
{
    /// <summary>
    /// The client configuration as JSON, read from and written to its loader. Unless
    /// <see cref="SkipSecurity"/> is set, the device tokens are kept encrypted with the protection
    /// named <see cref="SecurityAlgorithm"/>; a token that protection cannot read counts as none.
    /// </summary>
    public class JsonConfigurationCache
    {
        private readonly IJsonConfigurationLoader loader;

        public JsonConfigurationCache(IJsonConfigurationLoader loader)
        {
            this.loader = loader;
        }

        public ConfigurationProtectionFactory ConfigurationProtection { get; set; }

        public string SecurityAlgorithm { get; set; }

        public bool SkipSecurity { get; set; }

        internal JsonConfiguration Load()
        {
            var json = this.loader.LoadJson();
            if (json == null || json.Length == 0)
            {
                return new JsonConfiguration();
            }

            try
            {
                return JsonSerializer.Deserialize<JsonConfiguration>(json) ?? new JsonConfiguration();
            }
            catch (JsonException)
            {
                return new JsonConfiguration();
            }
        }

        internal void Save(JsonConfiguration configuration)
        {
            this.loader.StoreJson(JsonSerializer.SerializeToUtf8Bytes(configuration));
        }

        internal string Protect(string value)
        {
            if (this.SkipSecurity)
            {
                return value;
            }

            var protection = this.ConfigurationProtection?.Resolve(this.SecurityAlgorithm) ?? throw new InvalidOperationException($"No configuration protection \"{this.SecurityAlgorithm}\" is registered.");
            return protection.Protect(value);
        }

        internal string Unprotect(string value, string security)
        {
            if (string.IsNullOrEmpty(security))
            {
                return value;
            }

            try
            {
                return this.ConfigurationProtection?.Resolve(security)?.Unprotect(value);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// What the configuration holds: the last user and, per server, this device's token.
    /// </summary>
    internal class JsonConfiguration
    {
        public string LastLogin { get; set; }

        public string LastServer { get; set; }

        public List<JsonServerConfiguration> Servers { get; set; } = new List<JsonServerConfiguration>();
    }

    internal class JsonServerConfiguration
    {
        public string DeviceToken { get; set; }

        /// <summary>
        /// The protection the token was encrypted with; empty when it is kept as it is.
        /// </summary>
        public string Security { get; set; }

        public string Server { get; set; }
    }
}
