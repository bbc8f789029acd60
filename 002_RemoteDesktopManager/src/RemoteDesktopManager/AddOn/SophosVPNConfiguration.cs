using System.ComponentModel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// XML settings of the Sophos VPN add-on; the password is kept encrypted with
    /// the add-on's ID (AddOnServices).
    /// </summary>
    public class SophosVPNConfiguration
    {
        public SophosVPNConfiguration()
        {
            this.AuthPasswordEncrypted = string.Empty;
            this.AuthUserName = string.Empty;
            this.Name = string.Empty;
        }

        [DefaultValue("")]
        public string AuthPasswordEncrypted { get; set; }

        [DefaultValue(false)]
        public bool AuthStoreCredentials { get; set; }

        [DefaultValue("")]
        public string AuthUserName { get; set; }

        [DefaultValue("")]
        public string Name { get; set; }

        /// <summary>
        /// Empty settings give a new configuration; settings that cannot be read give null.
        /// </summary>
        public static SophosVPNConfiguration FromXml(string parameters)
        {
            return SerializationUtils.LoadObjectFromString<SophosVPNConfiguration>(parameters, true);
        }

        public string ToXml()
        {
            return SerializationManager.SaveObjectToString(this);
        }
    }
}
