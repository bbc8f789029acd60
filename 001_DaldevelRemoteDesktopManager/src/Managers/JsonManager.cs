using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Objects written as JSON and read back.
    /// </summary>
    public static class JsonManager
    {
        public static T LoadObjectFromString<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public static string SaveObjectToString(object value, Formatting formatting) => JsonConvert.SerializeObject(value, formatting);
    }
}
