/*
 * Groups dashboard panels into one row, copying the params array into a new list in the given
 * order.
 */
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class HtmlDashboardRow
    {
        public HtmlDashboardRow(params HtmlDashboardPanel[] panels)
        {
            Panels = new List<HtmlDashboardPanel>(panels);
        }

        public List<HtmlDashboardPanel> Panels { get; set; }
    }
}
