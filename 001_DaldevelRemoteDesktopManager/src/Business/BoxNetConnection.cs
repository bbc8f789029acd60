using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a Box entry; with UseMyAccountSettings the credentials are the user's own.
    /// </summary>
    [Serializable]
    public class BoxNetConnection
    {
        public bool Anonymous { get; set; }

        public string Password { get; set; }

        public bool UseMyAccountSettings { get; set; }

        public string UserName { get; set; }
    }
}
