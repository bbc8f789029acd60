using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What is done on the network before the entry's session opens: the VPN its add-on opens,
    /// and the ports knocked on.
    /// </summary>
    [Serializable]
    public class VPNConnection
    {
        /// <summary>
        /// The ID of the VPN add-on the entry opens first; empty when it opens no VPN.
        /// </summary>
        public Guid AddOnID { get; set; }

        /// <summary>
        /// The settings of the VPN, as the add-on writes them (its XML).
        /// </summary>
        public string Parameters { get; set; }

        /// <summary>
        /// The ports knocked on, in <see cref="PortKnock.SortPriority"/> order.
        /// </summary>
        public PortKnock[] PortKnocks { get; set; } = new PortKnock[0];
    }
}
