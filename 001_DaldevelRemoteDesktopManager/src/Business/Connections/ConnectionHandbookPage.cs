using System;

namespace Daldevel.RemoteDesktopManager.Business.Connections
{
    /// <summary>
    /// A page of the handbook of an entry.
    /// </summary>
    [Serializable]
    public class ConnectionHandbookPage
    {
        public string Data { get; set; }

        public string ID { get; set; }

        public string Name { get; set; }
    }
}
