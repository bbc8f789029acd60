namespace Daldevel.RemoteDesktopManager.Business.Areas
{
    /// <summary>
    /// A link of the root dashboard page: an rdm:// or web address shown as an icon (SVG) or as
    /// a text.
    /// </summary>
    public class ActionButton
    {
        public string Url { get; set; }

        public string SVGData { get; set; }

        public string LinkMessage { get; set; }
    }
}
