using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of the CyberArk PSM and jump entries.
    /// </summary>
    [Serializable]
    public class CyberArkPSMConnection
    {
        public string CyberArkServer { get; set; }

        public string Domain { get; set; }

        public string Host { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }
    }
}
