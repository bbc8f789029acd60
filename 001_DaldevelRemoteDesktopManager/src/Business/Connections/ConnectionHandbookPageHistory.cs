using System;

namespace Daldevel.RemoteDesktopManager.Business.Connections
{
    /// <summary>
    /// A version of a handbook page: "i" for the first, "u" for the later ones.
    /// </summary>
    [Serializable]
    public class ConnectionHandbookPageHistory
    {
        public string ConnectionHandbookPageID { get; set; }

        public string ConnectionID { get; set; }

        public string Data { get; set; }

        public string HistoryType { get; set; }

        public bool IsRevertable { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string ModifiedLoggedUsername { get; set; }

        public string ModifiedUsername { get; set; }

        public string Name { get; set; }

        public int Version { get; set; }
    }
}
