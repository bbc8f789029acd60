namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a permission is decided: inherited, open to everyone, or limited to the listed roles.
    /// </summary>
    public enum SecurityRoleOverride
    {
        Inherit,
        Everyone,
        Disable,
        Default = Inherit,
        List = Disable,
        Active,
        Inactive,
        Highlight,
        Nobody,
        Administrators,
    }
}
