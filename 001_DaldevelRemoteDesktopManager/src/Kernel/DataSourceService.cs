using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The data sources of the program and the current one.
    /// </summary>
    public static class DataSourceService
    {
        /// <summary>
        /// The data source the program works on.
        /// </summary>
        public static BaseConnectionDataSource DataSource { get; set; }

        /// <summary>
        /// Makes the data source the current one: signs in, reads its entries and brings them to
        /// the current data version.
        /// </summary>
        public static void Open(BaseConnectionDataSource dataSource)
        {
            DataSource?.Logoff(false);
            DataSource = dataSource;
            dataSource.Login();
            dataSource.Engine.Load();
            MigrationConnectionService.MigrateDataSource(dataSource.Engine);
        }

        /// <summary>
        /// The settings of the current data source shared by its users.
        /// </summary>
        public static Business.DataSourceSettings DataSourceSettings { get; set; } = new Business.DataSourceSettings();

        /// <summary>
        /// The user's own settings for the current data source ("my account settings").
        /// </summary>
        public static Business.DataSourceUserSettings UserSettings { get; set; } = new Business.DataSourceUserSettings();
    }
}
