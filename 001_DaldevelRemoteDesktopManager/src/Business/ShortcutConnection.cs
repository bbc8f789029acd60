using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a shortcut: the entry it stands for.
    /// </summary>
    [Serializable]
    public class ShortcutConnection
    {
        public string SourceID { get; set; }
    }
}
