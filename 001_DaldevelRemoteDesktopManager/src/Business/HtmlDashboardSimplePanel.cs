/*
 * Holds a single-value dashboard panel with an icon name, details text and colour, storing the
 * value as its string form.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class HtmlDashboardSimplePanel : HtmlDashboardPanel
    {
        public HtmlDashboardSimplePanel(string title, string svgIconName, object value, Drawing.Color color = null,string url = null, string details = "" ) : base(title, true, url, null)
        {
            Value = value != null ? value.ToString() : null;
            Details = details;
            SvgIconName = svgIconName;
            // A null colour falls back to RGB (31, 133, 235), while a null value stays null rather
            // than becoming an empty string.
            Color = color ?? Drawing.Color.FromArgb(31, 133, 235);
        }

        public string Value { get; set; }
        public string Details { get; set; }
        public string SvgIconName { get; set; }

        public Drawing.Color Color { get; set; }
    }
}
