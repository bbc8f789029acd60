using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One knock of the sequence sent to a host's ports before its session opens.
    /// </summary>
    [Serializable]
    public class PortKnock
    {
        public PortKnockProtocolType ProtocolType { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// The place of the knock in the sequence, from 0.
        /// </summary>
        public int SortPriority { get; set; }
    }
}
