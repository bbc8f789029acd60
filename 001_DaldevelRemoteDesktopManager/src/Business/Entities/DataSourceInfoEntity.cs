using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// Facts about a server data source, such as the end of its licence.
    /// </summary>
    [Serializable]
    public class DataSourceInfoEntity
    {
        public DateTime? LicenseExpiration { get; set; }
    }
}
