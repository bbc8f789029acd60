namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a login template fills a web form.
    /// </summary>
    public enum DataEntryLoginType
    {
        Default,
        Form,
    }
}
