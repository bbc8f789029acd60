using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The key of this device for signing in again without a browser; Key is base64url.
    /// </summary>
    [Serializable]
    public class LucidDeviceKey
    {
        public string Id { get; set; }

        public string Key { get; set; }
    }
}
