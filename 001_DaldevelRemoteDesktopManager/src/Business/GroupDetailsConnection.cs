using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a folder entry: its kind and, for a computer folder, its address.
    /// </summary>
    [Serializable]
    public class GroupDetailsConnection
    {
        public string ConnectionSubType { get; set; }

        public GroupConnectionType GroupType { get; set; }

        public string IP { get; set; }

        public GroupEntryAction DefaultAction { get; set; }

        /// <summary>
        /// A folder implied by the path of an entry, not saved as an entry of its own.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsVirtual { get; set; }
    }
}
