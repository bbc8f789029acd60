// Stand-in for the Keeper SDK (KeeperSecurity.Vault), written from the program's callers only.
using System.Collections.Generic;

namespace KeeperSecurity.Vault
{
    /// <summary>
    /// A Keeper record of the classic kind: login, password, custom fields and extra fields (one
    /// of type "totp" holds the one-time code settings under "data").
    /// </summary>
    public class PasswordRecord
    {
        public List<CustomField> Custom { get; } = new List<CustomField>();

        public List<ExtraField> ExtraFields { get; } = new List<ExtraField>();

        public string Login { get; set; }

        public string Password { get; set; }

        public string Title { get; set; }

        public string Uid { get; set; }
    }

    /// <summary>
    /// A named custom field of a classic record.
    /// </summary>
    public class CustomField
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// An extra field of a classic record, its settings keyed by name.
    /// </summary>
    public class ExtraField
    {
        public Dictionary<string, object> Custom { get; } = new Dictionary<string, object>();

        public string FieldType { get; set; }
    }
}
