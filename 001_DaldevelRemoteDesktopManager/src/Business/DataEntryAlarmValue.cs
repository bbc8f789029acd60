using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One code of an alarm entry.
    /// </summary>
    [Serializable]
    public class DataEntryAlarmValue
    {
        public string AlarmCode { get; set; }

        public string Employee { get; set; }

        public string EmployeeCode { get; set; }
    }
}
