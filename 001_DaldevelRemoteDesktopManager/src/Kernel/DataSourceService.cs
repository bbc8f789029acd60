using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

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
        /// Makes the data source the current one: signs in, reads its settings and entries and
        /// brings them to the current data version. A sign-in that is cancelled or refused (the
        /// data source has told why) leaves it current but not signed in.
        /// </summary>
        public static void Open(BaseConnectionDataSource dataSource)
        {
            DataSource?.Logoff(false);
            DataSource = dataSource;
            try
            {
                dataSource.Login();
            }
            catch (UserCancelConnectionException exception)
            {
                LogManager.LogError(exception);
            }

            if (!dataSource.IsLogged && !dataSource.IsOffline)
            {
                // Not signed in (a refused or cancelled sign-in, a master key not given): nothing
                // is read from it.
                DataSourceSettings = new DataSourceSettings();
                dataSource.Engine.Logoff();
                return;
            }

            ConnectionManager.RefreshDataSourceSettings();
            dataSource.Engine.Load();
            MigrationConnectionService.MigrateDataSource(dataSource.Engine);
        }

        private static readonly List<DataSourceSessionState> SessionStates = new List<DataSourceSessionState>();

        private static readonly Dictionary<Guid, DataSourceUserSettings> UserSettingsByDataSource = new Dictionary<Guid, DataSourceUserSettings>();

        public static bool AllowDataSourceSettingsHistory => DataSource?.AllowDataSourceSettingsHistory ?? false;

        /// <summary>
        /// The sign-in of the current data source, while it is signed in.
        /// </summary>
        public static DataSourceSessionState CurrentSessionState
        {
            get
            {
                lock (SessionStates)
                {
                    return SessionStates.FirstOrDefault(s => s.DataSourceID == DataSource?.ID.ToString());
                }
            }
        }

        /// <summary>
        /// The data sources of the sensitive options.
        /// </summary>
        public static BaseConnectionDataSource[] DataSources => OptionService.OptionSensitive.DataSources;

        /// <summary>
        /// The ID by which links name the current data source.
        /// </summary>
        public static string DBID => DataSource?.ID.ToString() ?? string.Empty;

        public static bool IsAdvancedDataSource => DataSource?.IsAdvancedDataSource ?? false;

        public static bool IsHub => DataSource?.DataSourceType == DataSourceType.Hub;

        /// <summary>
        /// No data source of this program is opened read-only.
        /// </summary>
        public static bool IsReadOnly => false;

        public static bool IsReady => DataSource?.IsReady ?? false;

        public static bool IsReadyOrOffline => DataSource != null && (DataSource.IsReady || DataSource.IsOffline);

        /// <summary>
        /// The settings of the current user in the current data source, read from the data
        /// source's folder the first time.
        /// </summary>
        public static DataSourceUserSettings UserSettings
        {
            get
            {
                var dataSource = DataSource;

                if (dataSource == null)
                {
                    return new DataSourceUserSettings();
                }

                lock (UserSettingsByDataSource)
                {
                    if (!UserSettingsByDataSource.TryGetValue(dataSource.ID, out var settings))
                    {
                        var fileName = GetUserSettingsFileName(dataSource);
                        var xml = File.Exists(fileName) ? UnsafeEncryptionManager.Deobfuscate(File.ReadAllText(fileName), dataSource.ID.ToString()) : string.Empty;
                        settings = string.IsNullOrEmpty(xml) ? new DataSourceUserSettings() : SerializationManager.LoadObjectFromString<DataSourceUserSettings>(xml);
                        UserSettingsByDataSource[dataSource.ID] = settings;
                    }

                    return settings;
                }
            }
        }

        /// <summary>
        /// Keeps the sign-in of a data source, replacing an earlier one.
        /// </summary>
        public static void AddSessionState(DataSourceSessionState state)
        {
            lock (SessionStates)
            {
                SessionStates.RemoveAll(s => s.DataSourceID == state.DataSourceID);
                SessionStates.Add(state);
            }
        }

        public static DataSourceSettings CreateNewDataSourceSettings() => new DataSourceSettings();

        public static BaseConnectionDataSource FindDataSource(Guid id) => DataSources.FirstOrDefault(d => d.ID == id);

        public static BaseConnectionDataSource FindDataSourceByDataSourceID(string dataSourceID)
            => Guid.TryParse(dataSourceID, out var id) ? FindDataSource(id) : null;

        public static string FindDataSourceIDByDBID(string dbid) => FindDataSourceByDataSourceID(dbid)?.ID.ToString();

        /// <summary>
        /// Scripting sessions do not run on this platform, so none gives credentials.
        /// </summary>
        public static DataSourcePowerShellCredentials FindPowerShellCredentials(string dataSourceId) => null;

        public static BaseConnectionDataSource GetCurrentDataSource() => DataSource;

        /// <summary>
        /// The first data source of the list, the local one on a first run.
        /// </summary>
        public static BaseConnectionDataSource GetDefaultDataSource() => DataSources.FirstOrDefault();

        /// <summary>
        /// The licence serial the data source settings carry; they carry none.
        /// </summary>
        public static string ProcessDataSourceSettingSerial() => string.Empty;

        public static void RemoveSessionState(string dataSourceId)
        {
            lock (SessionStates)
            {
                SessionStates.RemoveAll(s => s.DataSourceID == dataSourceId);
            }
        }

        public static void SaveDataSourceSettings(BaseConnectionDataSource dataSource, DataSourceSettings newDataSourceSettings)
            => dataSource.SaveDataSourceSettings(newDataSourceSettings);

        /// <summary>
        /// Writes the user settings of the current data source to its folder, hidden under the
        /// data source's ID.
        /// </summary>
        public static void SaveUserSettings()
        {
            var dataSource = DataSource;

            if (dataSource == null)
            {
                return;
            }

            var xml = SerializationManager.SaveObjectToString(UserSettings);
            File.WriteAllText(GetUserSettingsFileName(dataSource), UnsafeEncryptionManager.Obfuscate(xml, dataSource.ID.ToString()));
        }

        private static string GetUserSettingsFileName(BaseConnectionDataSource dataSource)
            => Path.Combine(FileService.GetDataSourceDirectory(dataSource), "UserSettings.dat");

        /// <summary>
        /// The settings of the current data source shared by its users.
        /// </summary>
        public static Business.DataSourceSettings DataSourceSettings { get; set; } = new Business.DataSourceSettings();
    }
}
