namespace Daldevel.RemoteDesktopManager.Business
{
    public enum BitwardenAuthenticationMode
    {
        Default,
    }
}
