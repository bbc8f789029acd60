using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a web entry, and the base of the types whose settings are web-like.
    /// </summary>
    [Serializable]
    public class WebConnection
    {
        public string Domain { get; set; }

        public EquivalentUrlItem[] EquivalentUrlItems { get; set; }

        public bool ForceHttps { get; set; }

        public string Password { get; set; }

        public string UserName { get; set; }
    }
}
