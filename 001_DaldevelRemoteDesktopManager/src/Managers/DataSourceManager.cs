/*
 * Static facade over DataSourceService in Kernel. Each property reads the service's value on every
 * access, and each method forwards its arguments unchanged. No data source state lives in this
 * class, so all callers share what the service holds. It covers the current and configured data
 * sources, their readiness and mode flags, user settings and session states. It also covers
 * lookups by GUID, data source ID and DBID, and saving settings.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using System;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class DataSourceManager
    {
        internal static bool AllowDataSourceSettingsHistory
        {
            get { return DataSourceService.AllowDataSourceSettingsHistory; }
        }

        /// <summary>
        /// This is read again on every access and nothing is cached here, so a value kept by a
        /// caller can differ from the service's once session states are added or removed.
        /// </summary>
        internal static DataSourceSessionState CurrentSessionState
        {
            get { return DataSourceService.CurrentSessionState; }
        }

        internal static BaseConnectionDataSource DataSource
        {
            get { return DataSourceService.DataSource; }
        }

        internal static BaseConnectionDataSource[] DataSources
        {
            get { return DataSourceService.DataSources; }
        }

        internal static string DBID
        {
            get { return DataSourceService.DBID; }
        }

        internal static bool IsAdvancedDataSource
        {
            get { return DataSourceService.IsAdvancedDataSource; }
        }

        internal static bool IsHub
        {
            get { return DataSourceService.IsHub; }
        }

        internal static bool IsReadOnly
        {
            get { return DataSourceService.IsReadOnly; }
        }

        internal static bool IsReady
        {
            get { return DataSourceService.IsReady; }
        }

        internal static bool IsReadyOrOffline
        {
            get { return DataSourceService.IsReadyOrOffline; }
        }

        internal static DataSourceUserSettings UserSettings
        {
            get { return DataSourceService.UserSettings; }
        }

        /// <summary>
        /// Adding takes a whole DataSourceSessionState, while RemoveSessionState takes only a data
        /// source ID string; how that ID maps to a stored state is decided inside
        /// DataSourceService.
        /// </summary>
        internal static void AddSessionState(DataSourceSessionState state)
            => DataSourceService.AddSessionState(state);

        internal static DataSourceSettings CreateNewDataSourceSettings()
            => DataSourceService.CreateNewDataSourceSettings();

        /// <summary>
        /// This string overload goes to DataSourceService.FindDataSourceByDataSourceID, the same
        /// call as FindDataSourceByDataSourceID below; the Guid overload uses a different service
        /// method.
        /// </summary>
        internal static BaseConnectionDataSource FindDataSource(string dataSourceID)
            => DataSourceService.FindDataSourceByDataSourceID(dataSourceID);

        internal static BaseConnectionDataSource FindDataSource(Guid id)
            => DataSourceService.FindDataSource(id);

        internal static BaseConnectionDataSource FindDataSourceByDataSourceID(string dataSourceID)
            => DataSourceService.FindDataSourceByDataSourceID(dataSourceID);

        /// <summary>
        /// Maps a DBID to a data source ID string, which can then be passed to
        /// FindDataSourceByDataSourceID to get the data source itself.
        /// </summary>
        internal static string FindDataSourceIDByDBID(string dbid)
            => DataSourceService.FindDataSourceIDByDBID(dbid);

        internal static DataSourcePowerShellCredentials FindPowerShellCredentials(string dataSourceId)
            => DataSourceService.FindPowerShellCredentials(dataSourceId);

        internal static BaseConnectionDataSource GetCurrentDataSource()
            => DataSourceService.GetCurrentDataSource();

        internal static BaseConnectionDataSource GetDefaultDataSource()
            => DataSourceService.GetDefaultDataSource();

        internal static string ProcessDataSourceSettingSerial()
            => DataSourceService.ProcessDataSourceSettingSerial();

        internal static void RemoveSessionState(string dataSourceId)
            => DataSourceService.RemoveSessionState(dataSourceId);

        internal static void SaveDataSourceSettings(BaseConnectionDataSource dataSource, DataSourceSettings newDataSourceSettings)
            => DataSourceService.SaveDataSourceSettings(dataSource, newDataSourceSettings);

        /// <summary>
        /// Takes no arguments, so what it saves is whatever DataSourceService holds at the time of
        /// the call.
        /// </summary>
        internal static void SaveUserSettings()
            => DataSourceService.SaveUserSettings();
    }
}
