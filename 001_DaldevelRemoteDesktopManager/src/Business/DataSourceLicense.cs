using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A licence serial registered on a data source.
    /// </summary>
    [Serializable]
    public class DataSourceLicense
    {
        public string Serial { get; set; }
    }
}
