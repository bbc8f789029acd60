namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What an HTML overview or export is for; it decides which secrets may be revealed.
    /// </summary>
    public enum HtmlExportMode
    {
        Overview,
        Advanced,
        Classic,
        Database,
        Pdf,
        SharedViewing,
        NoCopyPaste,
        Dynamic,
        NoDecrypt,
        Protected,
    }
}
