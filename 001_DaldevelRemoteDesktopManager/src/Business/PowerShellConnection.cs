using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a PowerShell tool: the command or script file, or the script kept in the entry.
    /// </summary>
    [Serializable]
    public class PowerShellConnection
    {
        public string Command { get; set; }

        public string EmbeddedScript { get; set; }

        public bool IsEmbeddedScript { get; set; }

        public bool NoExit { get; set; }

        public bool RunAsAdministrator { get; set; }
    }
}
