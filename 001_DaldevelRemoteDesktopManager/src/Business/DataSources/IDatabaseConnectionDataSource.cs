namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A data source kept in a database server, whose security can keep the commands that failed.
    /// </summary>
    public interface IDatabaseConnectionDataSource
    {
        IDatabaseSecurity Security { get; }
    }

    /// <summary>
    /// The security of a database data source.
    /// </summary>
    public interface IDatabaseSecurity
    {
        /// <summary>
        /// While set, failed commands are not saved.
        /// </summary>
        bool DisableSaveFailedCommands { get; set; }
    }
}
