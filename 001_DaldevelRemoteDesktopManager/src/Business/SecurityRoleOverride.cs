namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a permission is decided: inherited, open to everyone, nobody, administrators, or
    /// limited to the listed roles. For an entry as a whole: whether its own permissions apply
    /// (Active) or those it inherits (Default), and whether it is highlighted or its security
    /// disabled. Names that stand for the same choice share one value.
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

        /// <summary>
        /// The names the vault settings give to the choices above: no one, and the vault's own
        /// (custom) permissions.
        /// </summary>
        Never = Nobody,
        Deny = Nobody,
        Custom = Active,

        /// <summary>
        /// Granted to the roles listed.
        /// </summary>
        Granted = Active,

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
