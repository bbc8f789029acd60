using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A secret field of an entry: a text property of the entry or of one of its settings objects
    /// (and of the items of their lists). Passwords are the fields whose names end in "Password" or
    /// "PassPhrase"; the other secrets are the card and bank codes, API keys and private key
    /// data.
    /// </summary>
    public class SensitivePropertyDefinition
    {
        private static readonly string[] SensitiveNames = { "APIKey", "BankPin", "CreditCardPin", "CreditCardSecureCode", "PrivateKeyData" };

        private SensitivePropertyDefinition(object owner, PropertyInfo property, SensitivePropertyType type)
        {
            this.Owner = owner;
            this.Property = property;
            this.Type = type;
        }

        public object Owner { get; }

        public PropertyInfo Property { get; }

        public SensitivePropertyType Type { get; }

        public string Value
        {
            get => (string)this.Property.GetValue(this.Owner);
            set => this.Property.SetValue(this.Owner, value);
        }

        /// <summary>
        /// The secret fields of <paramref name="connection"/>, its child entries excepted.
        /// </summary>
        public static IEnumerable<SensitivePropertyDefinition> GetAll(Connection connection)
        {
            var result = new List<SensitivePropertyDefinition>();
            Collect(connection, result, new HashSet<object>(ReferenceEqualityComparer.Instance));
            return result;
        }

        private static void Collect(object owner, List<SensitivePropertyDefinition> result, HashSet<object> visited)
        {
            if (owner == null || !visited.Add(owner))
            {
                return;
            }

            foreach (var property in owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var type = property.PropertyType;
                if (type == typeof(string))
                {
                    var kind = GetKind(property.Name);
                    if (kind.HasValue && property.CanWrite)
                    {
                        result.Add(new SensitivePropertyDefinition(owner, property, kind.Value));
                    }
                }
                else if (IsSettings(type))
                {
                    Collect(property.GetValue(owner), result, visited);
                }
                else if (type.IsArray && IsSettings(type.GetElementType()) && property.GetValue(owner) is Array items)
                {
                    foreach (var item in items)
                    {
                        Collect(item, result, visited);
                    }
                }
            }
        }

        private static SensitivePropertyType? GetKind(string name)
        {
            if (name.EndsWith("Password", StringComparison.Ordinal) || name.EndsWith("PassPhrase", StringComparison.Ordinal))
            {
                return SensitivePropertyType.Password;
            }

            return SensitiveNames.Contains(name) ? SensitivePropertyType.Sensitive : (SensitivePropertyType?)null;
        }

        /// <summary>
        /// A settings object of an entry: a class of the business layer other than an entry and
        /// its hub keys.
        /// </summary>
        private static bool IsSettings(Type type)
            => type.IsClass && type != typeof(Connection) && type != typeof(HubConnection) && !typeof(Connection).IsAssignableFrom(type) && type.Namespace == typeof(Connection).Namespace;
    }
}
