/*
 * Holds the data for a small dashboard panel that shows a score, a security level label and a
 * colour next to a pie chart of named percentage slices. The base panel is built with the flag
 * true, the given url and null, and the params slices are copied into a new list in order.
 */
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class HtmlDashboardPieChartSmallPanel : HtmlDashboardPanel
    {

        public HtmlDashboardPieChartSmallPanel(string title, int score, string securityLevel, Drawing.Color color, string url = null, params HtmlDashboardPieChartValue[] values) : base(title, true, url, null)
        {
            this.Score = score;
            this.SecurityLevel = securityLevel;
            this.Color = color;
            Values = new List<HtmlDashboardPieChartValue>(values);
        }

        public Drawing.Color Color { get; set; }

        public int Score { get; set; }

        public string SecurityLevel { get; set; }

        public List<HtmlDashboardPieChartValue> Values { get; set; }
    }

    public class HtmlDashboardPieChartValue
    {
        /// <summary>
        /// Each slice keeps its own name, share and colour; nothing here checks that the shares sum
        /// to 100 or stay within any range.
        /// </summary>
        public HtmlDashboardPieChartValue(string name, float percent, Drawing.Color color)
        {
            Name = name;
            Percent = percent;
            Color = color;
        }

        public Drawing.Color Color { get; set; }

        public string Name { get; set; }
        public float Percent { get; set; }
    }

}
