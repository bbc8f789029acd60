namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The activity logs of a Hub: the Hub writes a line at each change of a vault.
    /// </summary>
    public class HubLogSubDataSource : LogSubDataSource
    {
        public override bool IsSupported => true;

        public override Entities.ConnectionLogEntity[] GetConnectionLogs(Connection connection)
            => Managers.DaldevelHubDataSourceManager.GetConnectionLogs(this.Parent.ID, System.Guid.Parse(connection.RepositoryID ?? this.Parent.RepositoryID), connection.ID);
    }
}
