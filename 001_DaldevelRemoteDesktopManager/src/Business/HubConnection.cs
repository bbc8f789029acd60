using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The keys of an entry of a hub: its sensitive values and its passwords are encrypted each
    /// with a key of the entry. The keys are kept only encrypted with the hub key; the plain keys
    /// live in memory.
    /// </summary>
    [Serializable]
    public class HubConnection
    {
        public string EncryptedPasswordKey { get; set; }

        public string EncryptedSensitiveKey { get; set; }

        /// <summary>
        /// Set when the password was changed, so the hub notes the date.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool HasPasswordChanged { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public byte[] PasswordKey { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public byte[] SensitiveKey { get; set; }
    }
}
