using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What is done on the network before the entry's session opens.
    /// </summary>
    [Serializable]
    public class VPNConnection
    {
        /// <summary>
        /// The ports knocked on, in <see cref="PortKnock.SortPriority"/> order.
        /// </summary>
        public PortKnock[] PortKnocks { get; set; } = new PortKnock[0];
    }
}
