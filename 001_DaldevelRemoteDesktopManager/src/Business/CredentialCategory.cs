namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where a credential type keeps its secrets: in the entry, in a vault of the program, or in an outside service.
    /// </summary>
    public enum CredentialCategory
    {
        Default,
        Vault,
        External,
    }
}
