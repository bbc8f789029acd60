// Stand-in for the Keeper SDK (KeeperSecurity.Vault), written from the program's callers only.
namespace KeeperSecurity.Vault
{
    /// <summary>
    /// A field of a typed record: its type name (e.g. "login"), the name and label the user gave a
    /// custom field, and its value.
    /// </summary>
    public class TypedField
    {
        public string FieldLabel { get; set; }

        public string FieldName { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
