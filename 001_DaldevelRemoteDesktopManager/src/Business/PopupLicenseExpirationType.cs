namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who is told, at sign-in, that the licence of a server expires soon.
    /// </summary>
    public enum PopupLicenseExpirationType
    {
        Always,
        Administrators,
        Never,
    }
}
