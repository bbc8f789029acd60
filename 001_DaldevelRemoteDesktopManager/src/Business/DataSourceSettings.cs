using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a data source shared by all its users, kept in the data source itself.
    /// </summary>
    [Serializable]
    public class DataSourceSettings
    {
        public DataSourceSettings Clone()
        {
            return Managers.SerializationManager.LoadObjectFromString<DataSourceSettings>(Managers.SerializationManager.SaveObjectToString(this));
        }

        /// <summary>
        /// Whether entries may stand in several folders at once.
        /// </summary>
        public bool AllowVirtualGroups { get; set; }
    }
}
