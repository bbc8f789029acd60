using System;
using Daldevel.Cryptography;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A secret value of an entry as it is kept: <see cref="Data"/> encrypted with a key of the
    /// entry it comes from (<see cref="SourceRepositoryId"/>, <see cref="SourceConnectionId"/>),
    /// written in the entry as JSON. A value in clear reads as a property whose data is the value.
    /// </summary>
    [Serializable]
    public class SensitiveProperty
    {
        public string Data { get; set; }

        public string SourceConnectionId { get; set; }

        public string SourceRepositoryId { get; set; }

        public SensitivePropertyType Type { get; set; }

        public bool IsEncrypted() => Daldevel.Cryptography.Utils.ValidateHeaderFromBase64(this.Data, DataType.Password);

        /// <summary>
        /// The property written in <paramref name="value"/>, or null when it holds a value in clear.
        /// </summary>
        internal static SensitiveProperty TryRead(string value)
        {
            if (string.IsNullOrEmpty(value) || value[0] != '{')
            {
                return null;
            }

            try
            {
                var property = JsonConvert.DeserializeObject<SensitiveProperty>(value);
                return property != null && property.IsEncrypted() ? property : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
