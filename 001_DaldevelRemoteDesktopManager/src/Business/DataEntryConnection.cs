using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a data entry.
    /// </summary>
    [Serializable]
    public class DataEntryConnection
    {
        public string Url { get; set; }
    }
}
