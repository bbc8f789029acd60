using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a command-line tool.
    /// </summary>
    [Serializable]
    public class CmdConnection
    {
        public bool RunAsAdministrator { get; set; }
    }
}
