namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The two kinds of secret values of an entry, each encrypted with its own key of the entry:
    /// passwords, and the other secrets (card codes, keys...).
    /// </summary>
    public enum SensitivePropertyType
    {
        Sensitive,
        Password,
    }
}
