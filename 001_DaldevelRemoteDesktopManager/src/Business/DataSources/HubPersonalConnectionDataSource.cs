using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A personal Hub: one user's vault, whose entries are all encrypted with one data key.
    /// </summary>
    [Serializable]
    public class HubPersonalConnectionDataSource : BaseConnectionDataSource
    {
        public override DataSourceType DataSourceType => DataSourceType.HubPersonal;

        /// <summary>
        /// The data key of the vault encrypted with the key of this device, base64url, to open
        /// the vault offline.
        /// </summary>
        public string DeviceEncryptedDataKey { get; set; }

        public override bool SupportOfflineMode => true;

        protected override OfflineSubDataSource CreateOfflineSubDataSource() => new HubPersonalOfflineSubDataSource();
    }
}
