using System.ComponentModel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// XML settings of the generic VPN add-on; Name holds the host, the password is plain text.
    /// </summary>
    public class GenericVPNConfiguration
    {
        public GenericVPNConfiguration()
        {
            this.Domain = string.Empty;
            this.Name = string.Empty;
            this.Password = string.Empty;
            this.UserName = string.Empty;
        }

        [DefaultValue("")]
        public string Domain { get; set; }

        [DefaultValue("")]
        public string Name { get; set; }

        [DefaultValue("")]
        public string Password { get; set; }

        [DefaultValue("")]
        public string UserName { get; set; }

        /// <summary>
        /// Empty settings give a new configuration; settings that cannot be read give null.
        /// </summary>
        public static GenericVPNConfiguration FromXml(string parameters)
        {
            return SerializationUtils.LoadObjectFromString<GenericVPNConfiguration>(parameters, true);
        }

        public string ToXml()
        {
            return SerializationManager.SaveObjectToString(this);
        }
    }
}
