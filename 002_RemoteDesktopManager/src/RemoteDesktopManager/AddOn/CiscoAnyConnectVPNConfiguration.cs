using System.ComponentModel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// XML settings of the Cisco AnyConnect add-on; the password is kept as plain text.
    /// </summary>
    public class CiscoAnyConnectVPNConfiguration
    {
        public CiscoAnyConnectVPNConfiguration()
        {
            this.Domain = string.Empty;
            this.Host = string.Empty;
            this.Password = string.Empty;
            this.UserName = string.Empty;
        }

        [DefaultValue("")]
        public string Domain { get; set; }

        [DefaultValue("")]
        public string Host { get; set; }

        [DefaultValue("")]
        public string Password { get; set; }

        [DefaultValue("")]
        public string UserName { get; set; }

        /// <summary>
        /// Empty settings give a new configuration; settings that cannot be read give null.
        /// </summary>
        public static CiscoAnyConnectVPNConfiguration FromXml(string parameters)
        {
            return SerializationUtils.LoadObjectFromString<CiscoAnyConnectVPNConfiguration>(parameters, true);
        }

        public string ToXml()
        {
            return SerializationManager.SaveObjectToString(this);
        }
    }
}
