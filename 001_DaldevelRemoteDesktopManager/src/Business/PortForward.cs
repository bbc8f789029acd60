using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A port forwarded through a terminal session: from the source port to the destination (a
    /// dynamic forward has no destination).
    /// </summary>
    [Serializable]
    public class PortForward
    {
        public string Destination { get; set; }

        public int DestinationPort { get; set; }

        public PortForwardMode Mode { get; set; }

        public string Source { get; set; }

        public int SourcePort { get; set; }
    }
}
