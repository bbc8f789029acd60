namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The colours of an HTML overview.
    /// </summary>
    public enum HtmlExportAppearance
    {
        Default,
        Dark,
    }
}
