using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One named value of a custom data entry; a protected value is shown masked.
    /// </summary>
    [Serializable]
    public class DataEntryOtherValue
    {
        public bool IsProtected { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
