using System;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Hub;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The data keys of the personal Hubs opened, kept in memory by data source.
    /// </summary>
    public static class DaldevelHubPersonalDataSourceManager
    {
        private static readonly HubCache<byte[]> dataKeys = new HubCache<byte[]>();

        /// <summary>
        /// Readies the data source to be used offline: its data key is in memory, or is opened
        /// with the key of this device from what the data source keeps. False when it cannot be.
        /// </summary>
        public static bool ConnectOffline(HubPersonalConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                return false;
            }

            if (HasDataKey(dataSource.ID))
            {
                return true;
            }

            var deviceKey = LucidManager.GetDeviceKey();
            if (deviceKey == null || string.IsNullOrEmpty(dataSource.DeviceEncryptedDataKey))
            {
                return false;
            }

            try
            {
                dataKeys.Set(dataSource.ID, Managed.Decrypt(Daldevel.Cryptography.Utils.DecodeFromBase64Url(dataSource.DeviceEncryptedDataKey), Daldevel.Cryptography.Utils.DecodeFromBase64Url(deviceKey.Key)));
                return true;
            }
            catch (DaldevelCryptoException e)
            {
                LogManager.LogDebug(e, false, false);
                return false;
            }
        }

        /// <summary>
        /// Forgets the data key of the data source.
        /// </summary>
        public static void Disconnect(Guid dataSourceID) => dataKeys.Remove(dataSourceID);

        public static byte[] GetDataKey(Guid dataSourceID) => dataKeys.Get(dataSourceID);

        public static bool HasDataKey(Guid dataSourceID) => dataKeys.Contains(dataSourceID);
    }
}
