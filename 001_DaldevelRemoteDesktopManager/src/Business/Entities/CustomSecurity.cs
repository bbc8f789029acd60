using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The settings of one user that differ from the data source's.
    /// </summary>
    [Serializable]
    public class CustomSecurity
    {
        /// <summary>
        /// Whether the user may work offline: unless the offline mode is disabled.
        /// </summary>
        public bool AllowOfflineMode => this.OfflineMode != OfflineMode.Disable && this.OfflineMode != OfflineMode.DisableOffline;

        public OfflineMode OfflineMode { get; set; }
    }
}
