// Stand-in for the Keeper SDK (KeeperSecurity.Vault), written from the program's callers only.
namespace KeeperSecurity.Vault
{
    /// <summary>
    /// A folder of a Keeper vault.
    /// </summary>
    public class FolderNode
    {
        public string FolderUid { get; set; }

        public string Name { get; set; }
    }
}
