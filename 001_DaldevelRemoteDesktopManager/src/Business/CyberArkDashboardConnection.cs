using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a CyberArk dashboard entry.
    /// </summary>
    [Serializable]
    public class CyberArkDashboardConnection
    {
        public string Host { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }
    }
}
