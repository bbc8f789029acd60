namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The activity logs of entries. Not supported unless a data source says so.
    /// </summary>
    public class LogSubDataSource : SubDataSource
    {
        public virtual bool IsSupported => false;

        /// <summary>
        /// Whether log entries left open are closed by themselves after some days.
        /// </summary>
        public virtual bool IsFlagAsClosedAutomaticallySupported => false;

        /// <summary>
        /// The activity log of the entry, newest first.
        /// </summary>
        public virtual Entities.ConnectionLogEntity[] GetConnectionLogs(Connection connection) => System.Array.Empty<Entities.ConnectionLogEntity>();
    }
}
