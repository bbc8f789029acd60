/*
 * Keeper private key kinds; None is 0, so unset fields read None.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum KeeperPrivateKeyType
    {
        None,
        CustomField,
        FileAttachment,
    }
}
