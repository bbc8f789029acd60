namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of per-user settings a server keeps for its users.
    /// </summary>
    public enum UserRoamingSettingType
    {
        Favorites,
        MostRecentlyUsed,
    }
}
