namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the Azure sign-in asks the user: in a window of the program or in the system browser.
    /// </summary>
    public enum AzureInteractiveMode
    {
        EmbeddedWebView,
        SystemBrowser,
    }
}
