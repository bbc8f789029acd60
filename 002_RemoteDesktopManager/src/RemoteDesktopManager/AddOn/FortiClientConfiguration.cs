using System.ComponentModel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// XML settings of the FortiClient add-on: the user name and password, as plain text.
    /// </summary>
    public class FortiClientConfiguration
    {
        public FortiClientConfiguration()
        {
            this.Password = string.Empty;
            this.UserName = string.Empty;
        }

        [DefaultValue("")]
        public string Password { get; set; }

        [DefaultValue("")]
        public string UserName { get; set; }

        /// <summary>
        /// Empty settings give a new configuration; settings that cannot be read give null.
        /// </summary>
        public static FortiClientConfiguration FromXml(string parameters)
        {
            return SerializationUtils.LoadObjectFromString<FortiClientConfiguration>(parameters, true);
        }

        public string ToXml()
        {
            return SerializationManager.SaveObjectToString(this);
        }
    }
}
