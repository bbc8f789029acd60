namespace Client.Views.DataSourceSettings.PasswordManagementDataSourceSettings
{
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The page of the data source settings window this program does not have (see
    /// <see cref="MissingDataSourceSettingsView"/>).
    /// </summary>
    public class ForbiddenPasswordsDataSourceSettingsView : MissingDataSourceSettingsView
    {
        public ForbiddenPasswordsDataSourceSettingsView(BaseConnectionDataSource dataSource)
        {
        }
    }
}
