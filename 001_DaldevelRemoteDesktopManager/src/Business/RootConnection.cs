using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings a data source keeps on its root entry.
    /// </summary>
    [Serializable]
    public class RootConnection
    {
        /// <summary>
        /// How many migration steps the entries of the data source went through.
        /// </summary>
        public int DataVersion { get; set; }
    }
}
