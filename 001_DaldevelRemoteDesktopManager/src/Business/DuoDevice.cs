using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A device of a Duo user that can approve a sign-in.
    /// </summary>
    [Serializable]
    public class DuoDevice
    {
        /// <summary>
        /// What the device can do: "push", "sms", "phone"...
        /// </summary>
        public string[] Capabilities { get; set; }

        public string Device { get; set; }

        public string DisplayName { get; set; }
    }
}
