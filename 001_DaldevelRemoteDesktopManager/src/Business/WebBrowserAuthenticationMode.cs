namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a web entry signs in to its site.
    /// </summary>
    public enum WebBrowserAuthenticationMode
    {
        Default,
        AuthenticationDialog,
        BasicAuthentication,
        HtmlControlID,
        Custom,
    }
}
