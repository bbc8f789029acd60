/*
 * A serializable record holding a serial, a name, an email, a data source Guid and a flag for
 * hiding license information.
 */
namespace Daldevel.RemoteDesktopManager.Business.Options
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class SerialToken
    {
        public Guid DataSourceID { get; set; }

        public string Email { get; set; }

        public bool HideLicenseInformation { get; set; }

        public string Name { get; set; }

        public string Serial { get; set; }
    }
}
