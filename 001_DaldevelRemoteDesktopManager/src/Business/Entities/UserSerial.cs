using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A licence serial given to a user.
    /// </summary>
    [Serializable]
    public class UserSerial
    {
        public UserSerial()
        {
        }

        public UserSerial(string serial)
        {
            this.Serial = serial;
        }

        public string Serial { get; set; }
    }
}
