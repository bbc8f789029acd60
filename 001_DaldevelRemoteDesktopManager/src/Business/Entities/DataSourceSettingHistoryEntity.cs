using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// An earlier version of the settings of a data source.
    /// </summary>
    [Serializable]
    public class DataSourceSettingHistoryEntity
    {
        public int ID { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime ModifiedDate { get; set; }
    }
}
