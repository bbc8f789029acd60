namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A script or command a tool sends to be run in a session: what to run, with which arguments,
    /// where and how.
    /// </summary>
    public class QuickScriptMessage
    {
        public enum QuickScriptMessageType
        {
            Run,
            PowerShell,
        }

        public string Arguments { get; set; }

        public string CommandLine { get; set; }

        public bool KeepOpen { get; set; }

        public bool RunAsAdministrator { get; set; }

        public QuickScriptMessageType Type { get; set; }

        public bool UseDefaultWorkingDirectory { get; set; }

        public string WorkingDirectory { get; set; }
    }
}
