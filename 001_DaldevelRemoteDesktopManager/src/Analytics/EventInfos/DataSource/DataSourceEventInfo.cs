namespace Daldevel.RemoteDesktopManager.Analytics.EventInfos.DataSource
{
    /// <summary>
    /// The usage facts of a data source: its kind and size, and for a server its vault count.
    /// </summary>
    public class DataSourceEventInfo
    {
        public DataSourceEventInfo(string dataSourceType, int numberOfConnections, DPSEventInfo serverInfo)
        {
            this.DataSourceType = dataSourceType;
            this.NumberOfConnections = numberOfConnections;
            this.ServerInfo = serverInfo;
        }

        public string DataSourceType { get; }

        public int NumberOfConnections { get; }

        public DPSEventInfo ServerInfo { get; }
    }
}
