namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The field the accounts of a password list are sorted by.
    /// </summary>
    public enum PasswordListSortPriority
    {
        None,
        User,
        Domain,
        Description,
    }
}
