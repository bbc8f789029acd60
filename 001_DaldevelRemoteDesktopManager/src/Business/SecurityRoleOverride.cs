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

        /// <summary>
        /// Granted to the roles listed.
        /// </summary>
        Granted,

        /// <summary>
        /// Denied to the roles listed.
        /// </summary>
        Denied,

        /// <summary>
        /// As the user's groups have it.
        /// </summary>
        LinkUserGroup,

        /// <summary>
        /// As the data source has it.
        /// </summary>
        Global,
    }
}
