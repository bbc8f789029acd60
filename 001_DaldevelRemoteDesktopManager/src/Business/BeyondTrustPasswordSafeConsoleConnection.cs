using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a password-safe console entry: the server, the system and account of the request, and whether the request is checked in when the session closes.
    /// </summary>
    [Serializable]
    public class BeyondTrustPasswordSafeConsoleConnection : WebConnection
    {
        public string AccountID { get; set; }

        public bool CheckInRequestOnClose { get; set; }

        public string Host { get; set; }

        public string SystemID { get; set; }
    }
}
