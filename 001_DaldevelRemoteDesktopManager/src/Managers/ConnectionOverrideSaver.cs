using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The overrides of a user written as one text to be kept, obfuscated.
    /// </summary>
    static class ConnectionOverrideSaver
    {
        private const string Key = "ConnectionOverrides";

        internal static string ToStringEncrypted(List<BaseConnectionOverride> overrides)
            => UnsafeEncryptionManager.Obfuscate(JsonManager.SaveObjectToString(overrides, Newtonsoft.Json.Formatting.None), Key);
    }
}
