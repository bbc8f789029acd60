namespace Daldevel.RemoteDesktopManager.Business.Areas
{
    /// <summary>
    /// A card of the root dashboard listing entries or requests under a title.
    /// </summary>
    public class DashboardEntryCard
    {
        public string Title { get; set; }

        public DashboardEntryItem[] Items { get; set; }
    }
}
