using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One door of a door code entry; a protected code is shown masked.
    /// </summary>
    [Serializable]
    public class DataEntryDoorCodeValue
    {
        public string DoorCode { get; set; }

        public string DoorLocation { get; set; }

        public bool IsProtected { get; set; }
    }
}
