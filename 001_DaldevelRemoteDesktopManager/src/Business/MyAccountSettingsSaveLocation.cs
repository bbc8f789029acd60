namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where the credentials of "My account settings" are kept. 0 means not chosen; the database is the local store.
    /// </summary>
    public enum MyAccountSettingsSaveLocation
    {
        User,
        Local,
        Database = Local,
        Vault,
    }
}
