namespace Client.Views.DataSourceSettings.SessionRecordingDataSourceSettings
{
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The page of the data source settings window this program does not have (see
    /// <see cref="MissingDataSourceSettingsView"/>).
    /// </summary>
    public class SessionRecordingDataSourceSettingsView : MissingDataSourceSettingsView
    {
        public SessionRecordingDataSourceSettingsView(BaseConnectionDataSource dataSource)
        {
        }
    }
}
