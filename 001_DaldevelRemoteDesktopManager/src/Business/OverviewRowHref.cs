namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An overview line whose value is a link, with the SVG of the button that opens it.
    /// </summary>
    public class OverviewRowHref : OverviewRow
    {
        public string ButtonSvg { get; set; }

        public string Href { get; set; }
    }
}
