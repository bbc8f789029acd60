// Stand-in for the Keeper SDK (KeeperSecurity.Vault), written from the program's callers only.
using System.Collections.Generic;

namespace KeeperSecurity.Vault
{
    /// <summary>
    /// A Keeper record of the typed kind: its standard fields and the custom fields the user added.
    /// </summary>
    public class TypedRecord
    {
        public List<TypedField> Custom { get; } = new List<TypedField>();

        public List<TypedField> Fields { get; } = new List<TypedField>();

        public string Title { get; set; }

        public string Uid { get; set; }
    }
}
