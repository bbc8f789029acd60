/*
 * Holds one VPN entry's settings and converts them to and from XML. FromXml delegates to
 * SerializationUtils, and ToXml uses a lazily created shared XmlSerializer. The password is kept
 * only in encrypted form.
 */
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Daldevel.Utils;

namespace RemoteDesktopManager.AddOn
{
    public class SonicWallNetExtenderConfiguration
    {
        private static XmlSerializer serializer;

        /// <summary>
        /// These values match the DefaultValue attributes. XmlSerializer omits members equal to
        /// their default, so on load the constructor must supply them. Example: a WaitDelay of 15
        /// is not written, and reading the XML back yields 15 from here.
        /// </summary>
        public SonicWallNetExtenderConfiguration()
        {
            this.Server = string.Empty;
            this.UserName = string.Empty;
            this.Domain = string.Empty;
            this.Password = string.Empty;
            this.WaitDelay = 15;
        }

        [DefaultValue(false)]
        public bool AlwaysAskForPassword { get; set; }

        [DefaultValue(false)]
        public bool AutomaticallyAcceptCertificate { get; set; }
        [DefaultValue(false)]
        public bool AutomaticallyDeleteProfile { get; set; }
        [DefaultValue("")]
        public string Domain { get; set; }

        [DefaultValue("")]
        public string EncryptedPassword { get; set; }

        /// <summary>
        /// Excluded from XML. Each read decrypts EncryptedPassword and each write encrypts into it,
        /// with ADDON_ID passed alongside.
        /// </summary>
        [XmlIgnore]
        public string Password { get { return AddOnServices.Decrypt(this.EncryptedPassword, SonicWallNetExtenderAddOn.ADDON_ID); } set { EncryptedPassword = AddOnServices.Encrypt(value, SonicWallNetExtenderAddOn.ADDON_ID); } }

        [DefaultValue("")]
        public string Server { get; set; }

        [DefaultValue(false)]
        public bool TwoFactorPrompt { get; set; }

        [DefaultValue("")]
        public string UserName { get; set; }

        [DefaultValue(15)]
        public int WaitDelay { get; set; }

        /// <summary>
        /// Created on first use and reused by later ToXml calls.
        /// </summary>
        private static XmlSerializer Serializer => serializer ?? (serializer = new XmlSerializer(typeof(SonicWallNetExtenderConfiguration)));

        public static SonicWallNetExtenderConfiguration FromXml(string parameters)
        {
            return SerializationUtils.LoadObjectFromString<SonicWallNetExtenderConfiguration>(parameters, true);
        }

        public string ToXml()
        {
            using (var memStream = new MemoryStream())
            {
                Serializer.Serialize(memStream, this);
                return Encoding.UTF8.GetString(memStream.ToArray());
            }
        }

    }
}
