/*
 * Picks where My Account settings are kept and moves credentials between the two places.
 * LocalUserSettings keeps one settings object per data source and user in the sensitive options
 * array. GetSaveLocation resolves the default location to the data source's global choice, and
 * GetUserSettings uses that to return either the local object or DataSourceManager.UserSettings.
 * MigrateData moves credentials toward a destination, records it as the global location and saves.
 */
using Daldevel.RemoteDesktopManager.Business;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class MyAccountSettingsManager
    {
        public static DataSourceUserSettings LocalUserSettings
        {
            get
            {
                // The key is the DBID followed by the user ID, lowercased because the lookups
                // below use case-sensitive string.Equals; with no signed-in user the key is the
                // DBID alone.
                string id = (DataSourceManager.DBID + (ConnectionManager.DataSource.Engine.User?.ID.ToString() ?? string.Empty)).ToLower();

                if (OptionManager.OptionSensitive.LocalUserSettings.Any(x => string.Equals(x.dataSourceIdOrUserId, id)))
                {
                    return OptionManager.OptionSensitive.LocalUserSettings.FirstOrDefault(x => string.Equals(x.dataSourceIdOrUserId, id)).userSettings;
                }

                // Reading the property has a side effect: a missing key gets a new settings
                // object, appended by rebuilding the array, so later reads return that same stored
                // instance.
                var list = OptionManager.OptionSensitive.LocalUserSettings.ToList();
                list.Add((id, new DataSourceUserSettings()));
                OptionManager.OptionSensitive.LocalUserSettings = list.ToArray();

                return OptionManager.OptionSensitive.LocalUserSettings.FirstOrDefault(x => string.Equals(x.dataSourceIdOrUserId, id)).userSettings;
            }
        }

        public static MyAccountSettingsSaveLocation GetSaveLocation(MyAccountSettingsSaveLocation saveLocation)
        {

            // Zero, the enum's default value, means no explicit choice was made, so the data
            // source's global location applies.
            if (saveLocation == 0)
            {
                return DataSourceManager.UserSettings.GlobalSaveLocation;
            }
            else
            {
                return saveLocation;
            }
        }
        public static DataSourceUserSettings GetUserSettings(MyAccountSettingsSaveLocation saveLocation)
        {
            return MyAccountSettingsManager.GetSaveLocation(saveLocation) == MyAccountSettingsSaveLocation.Local ? LocalUserSettings : DataSourceManager.UserSettings;
        }

        public static void MigrateData(MyAccountSettingsSaveLocation destination)
        {
            switch(destination)
            {
                // In each case the destination object is filled before the other one is cleared;
                // swapping the two calls would clear the credentials before they were copied.
                case MyAccountSettingsSaveLocation.Vault:
                    DataSourceManager.UserSettings.FillMASCredentials(LocalUserSettings, DataSourceManager.UserSettings);
                    LocalUserSettings?.ClearMASCredentials(DataSourceManager.UserSettings);
                    break;
                case MyAccountSettingsSaveLocation.Local:
                    LocalUserSettings?.FillMASCredentials(DataSourceManager.UserSettings, DataSourceManager.UserSettings);
                    DataSourceManager.UserSettings.ClearMASCredentials(DataSourceManager.UserSettings);
                    break;
            }

            DataSourceManager.UserSettings.GlobalSaveLocation = destination;
            DataSourceManager.SaveUserSettings();
        }
    }
}
