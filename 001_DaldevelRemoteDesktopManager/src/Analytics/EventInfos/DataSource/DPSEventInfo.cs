namespace Daldevel.RemoteDesktopManager.Analytics.EventInfos.DataSource
{
    /// <summary>
    /// The usage facts of a server data source.
    /// </summary>
    public class DPSEventInfo
    {
        public DPSEventInfo(int numberOfRepositories)
        {
            this.NumberOfRepositories = numberOfRepositories;
        }

        public int NumberOfRepositories { get; }
    }
}
