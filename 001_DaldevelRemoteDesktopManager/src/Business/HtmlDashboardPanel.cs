namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A panel of an HTML dashboard: its title, whether it is shown, where clicking it leads and
    /// what it holds.
    /// </summary>
    public abstract class HtmlDashboardPanel
    {
        protected HtmlDashboardPanel(string title, bool visible, string url, object tag)
        {
            this.Title = title;
            this.Visible = visible;
            this.Url = url;
            this.Tag = tag;
        }

        public object Tag { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        public bool Visible { get; set; }
    }
}
