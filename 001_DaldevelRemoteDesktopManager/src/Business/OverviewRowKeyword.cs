namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An overview line whose value is shown as a list of keywords.
    /// </summary>
    public class OverviewRowKeyword : OverviewRow
    {
        public string[] Keywords { get; set; }
    }
}
