using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a cryptocurrency wallet entry.
    /// </summary>
    [Serializable]
    public class CryptocurrencyStorageConnection
    {
        public string PublicAddress { get; set; }
    }
}
