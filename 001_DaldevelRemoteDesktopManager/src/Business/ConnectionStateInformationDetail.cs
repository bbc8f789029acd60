using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The state of an entry with when, by whom, until when and why.
    /// </summary>
    public class ConnectionStateInformationDetail : ConnectionStateInformation
    {
        public string Comment { get; set; }

        public DateTime CreationDate { get; set; }

        public string CreationLoggedUserName { get; set; }

        public string CreationUsername { get; set; }

        public DateTime? ExpirationDate { get; set; }
    }
}
