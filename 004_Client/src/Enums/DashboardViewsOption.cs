namespace Client.Enums
{
    /// <summary>
    /// The tabs the secondary view of a dashboard can show.
    /// </summary>
    public enum DashboardViewsOption
    {
        ENTRIES,
        PASSWORD_LIST,
        OVERVIEW,
        ROOT_OVERVIEW,
        DOCUMENTATION,
        ATTACHMENTS,
        REFERENCED_BY,
        MACRO_SCRIPT_TOOLS,
        MANAGEMENT_TOOLS,
        ASSET,
        LOGS,
        RECORDINGS,
        PERMISSIONS,
        SECURITY_DASHBOARD,
    }
}
