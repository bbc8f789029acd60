using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One type a data entry holds, with its sub-type.
    /// </summary>
    [Serializable]
    public class DataEntryConnectionTypeInfo
    {
        public DataEntryConnectionType DataEntryConnectionType { get; set; }

        public string SubConnectionType { get; set; }
    }
}
