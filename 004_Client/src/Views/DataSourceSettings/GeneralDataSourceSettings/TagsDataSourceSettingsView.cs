namespace Client.Views.DataSourceSettings.GeneralDataSourceSettings
{
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The page of the data source settings window this program does not have (see
    /// <see cref="MissingDataSourceSettingsView"/>).
    /// </summary>
    public class TagsDataSourceSettingsView : MissingDataSourceSettingsView
    {
        public TagsDataSourceSettingsView(BaseConnectionDataSource dataSource)
        {
        }
    }
}
