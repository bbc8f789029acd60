using Daldevel.RemoteDesktopManager.Business.Areas;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One line of an entry card of the root dashboard: a title with details and a value, a link
    /// and the image of its entry (or an SVG), with buttons of its own.
    /// </summary>
    public class DashboardEntryItem
    {
        public string Title { get; set; }

        public string Details { get; set; }

        public string Value { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// The image as a data URL.
        /// </summary>
        public string ImageData { get; set; }

        /// <summary>
        /// The image as SVG text, used when there is no <see cref="ImageData"/>.
        /// </summary>
        public string SVGData { get; set; }

        public ActionButton[] ActionButtons { get; set; }
    }
}
