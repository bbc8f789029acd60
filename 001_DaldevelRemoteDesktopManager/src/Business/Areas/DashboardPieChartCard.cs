namespace Daldevel.RemoteDesktopManager.Business.Areas
{
    /// <summary>
    /// A pie chart of the root dashboard: its sectors, each a share of the whole.
    /// </summary>
    public class DashboardPieChartCard
    {
        public string Title { get; set; }

        public string Hyperlink { get; set; }

        public PieSector[] PieSectors { get; set; }

        public class PieSector
        {
            public string Text { get; set; }

            /// <summary>
            /// The share of the whole, from 0 to 100.
            /// </summary>
            public float Percent { get; set; }

            /// <summary>
            /// The colour as HTML writes it.
            /// </summary>
            public string Color { get; set; }
        }
    }
}
