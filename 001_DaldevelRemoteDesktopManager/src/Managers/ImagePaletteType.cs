namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The colour set an SVG image is drawn in, by where it is shown.
    /// </summary>
    public enum ImagePaletteType
    {
        /// <summary>
        /// Members take the values 0, 1, 2 and so on in order. Inserting one renumbers every member
        /// after it.
        /// </summary>
        Color,
        Color_24,
        Light,
        Highlight,
        Warning,
        Error,
        Button,
        Copy,
        PhoneNumber,
        BlueWithWhite,
        DarkGreenWithWhite,
        DataEntry,
        DataEntryConnection,
        DataEntryText,
        ActionItem_LightTheme_Icon,
        Sessions,
        Document,
        Group,
        Credential,
        SessionTool,
        Contact,
        Synchronizer,
        Vpn,
        AccessRequest_Row,
        Delete_Row,
        MultiState_Checkout,
        MultiState_CheckedOut,
        DashboardDetails_SubConnection,
        /// <summary>
        /// The five password-age bands, in order of age. ImagePaletteManager gives each its own
        /// colour.
        /// </summary>
        DashboardDetails_PasswordAges_LessThan30,
        DashboardDetails_PasswordAges_LessThan90,
        DashboardDetails_PasswordAges_LessThan180,
        DashboardDetails_PasswordAges_LessThanYear,
        DashboardDetails_PasswordAges_OverYear,
    }
}
