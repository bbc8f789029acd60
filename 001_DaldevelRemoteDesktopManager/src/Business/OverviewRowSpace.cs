namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An empty overview line that splits the lines into groups.
    /// </summary>
    public class OverviewRowSpace : OverviewRow
    {
        public OverviewRowSpace()
        {
            this.ClassName = "Space";
            this.Value = " ";
        }
    }
}
