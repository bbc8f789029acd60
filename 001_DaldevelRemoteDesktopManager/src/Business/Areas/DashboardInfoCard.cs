namespace Daldevel.RemoteDesktopManager.Business.Areas
{
    /// <summary>
    /// A count of the root dashboard (entries, vaults, expired entries...) with its icon, colour
    /// and an optional link.
    /// </summary>
    public class DashboardInfoCard
    {
        public string Title { get; set; }

        public string SVGData { get; set; }

        /// <summary>
        /// The colour as HTML writes it, e.g. "#1F85EB".
        /// </summary>
        public string Color { get; set; }

        public int Count { get; set; }

        public string Hyperlink { get; set; }
    }
}
