using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An .rdm export file: the entries, or, when the export is protected with a master key,
    /// their document encrypted with it (base64) in <see cref="Data"/>.
    /// </summary>
    [Serializable]
    [XmlRoot("RDMExport")]
    public class RDMExportDocument
    {
        [XmlAttribute]
        public RDMExportVersion Version { get; set; } = RDMExportVersion.Version2;

        public Connection[] Connections { get; set; }

        public string Data { get; set; }
    }
}
