namespace Client.Views.DataSourceSettings.AdvancedDataSourceSettings
{
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The page of the data source settings window this program does not have (see
    /// <see cref="MissingDataSourceSettingsView"/>).
    /// </summary>
    public class AdvancedDataSourceSettingsView : MissingDataSourceSettingsView
    {
        public AdvancedDataSourceSettingsView(BaseConnectionDataSource dataSource)
        {
        }
    }
}
