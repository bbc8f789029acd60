namespace Client.Enums
{
    /// <summary>
    /// The actions a dashboard can offer as buttons; each dashboard names the ones it shows.
    /// </summary>
    public enum DashboardActionType
    {
        ADD_ENTRY,
        ADD_SESSION,
        ADD_FOLDER,
        ADD_DATA_ENTRY,
        ADD_CREDENTIALS,
        PROPERTIES,
        OPEN_SESSION,
        CLOSE_SESSION,
        NAVIGATE_URL,
        VIEW,
        VIEW_PASSWORD,
        VIEW_OTP,
        CHECK_IN,
        CHECK_OUT,
        COPY_USERNAME_PASSWORD,
        COPY_USERNAME,
        COPY_PASSWORD,
        COPY_OTP,
        COPY_DOMAIN,
        ADMIN_VAULT_SETTINGS,
        ADMIN_SYSTEM_SETTINGS,
    }
}
