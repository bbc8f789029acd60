namespace Daldevel.RemoteDesktopManager.Business
{
    public enum PrivateKeySource
    {
        None,
        Data,
        File,
    }
}
