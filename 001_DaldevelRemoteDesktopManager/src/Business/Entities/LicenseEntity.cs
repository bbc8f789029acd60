using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A licence a data source holds for its users, and where it stands against its end.
    /// </summary>
    [Serializable]
    public class LicenseEntity
    {
        public bool ExpiringSoon { get; set; }

        public bool IsExpired { get; set; }
    }
}
