namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The browsers a web entry can open in.
    /// </summary>
    public enum WebBrowserApplication
    {
        Default,
        BuiltInBrowser,
        Firefox,
        GoogleChrome,
        IE,
        Safari,
        Opera,
        Edge,
    }
}
