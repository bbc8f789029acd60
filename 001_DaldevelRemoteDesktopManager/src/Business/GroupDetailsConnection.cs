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
    }
}
