namespace Client.Views.DataSourceSettings.ApplicationDataSourceSettings
{
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The page of the data source settings window this program does not have (see
    /// <see cref="MissingDataSourceSettingsView"/>).
    /// </summary>
    public class TypeAvailabilityDataSourceSettingsView : MissingDataSourceSettingsView
    {
        public TypeAvailabilityDataSourceSettingsView(BaseConnectionDataSource dataSource)
        {
        }
    }
}
