namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the browser extension matches a page's address with a web entry.
    /// </summary>
    public enum BrowserExtensionLinkerCompareType
    {
        Domain,
        Host,
        StartsWith,
        Exact,
        RegularExpression,
        FormsRegularExpression,
    }
}
