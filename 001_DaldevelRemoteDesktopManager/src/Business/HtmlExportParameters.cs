namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How an HTML overview or export is made. Password, when set, is the key the secrets of the
    /// page are encrypted with.
    /// </summary>
    public class HtmlExportParameters
    {
        public HtmlExportAppearance Appearance { get; set; }

        public bool IncludeConnectionPassword { get; set; } = true;

        public HtmlExportMode Mode { get; set; }

        public string Password { get; set; }

        public bool ShowState { get; set; }
    }
}
