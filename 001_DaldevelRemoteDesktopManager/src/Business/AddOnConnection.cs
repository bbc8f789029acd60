using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of an add-on entry, kept as the add-on writes them.
    /// </summary>
    [Serializable]
    public class AddOnConnection
    {
        public string Properties { get; set; }
    }
}
