using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a script tool: the script kept in the entry, or the file in the command line, and its arguments.
    /// </summary>
    [Serializable]
    public class ScriptConnection
    {
        public string Arguments { get; set; }

        public string EmbeddedScript { get; set; }

        public bool IsEmbeddedScript { get; set; }
    }
}
