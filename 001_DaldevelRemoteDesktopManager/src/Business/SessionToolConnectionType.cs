namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of macros, scripts and tools.
    /// </summary>
    public enum SessionToolConnectionType
    {
        Core,
        Database,
        RemoteCmd,
        RemoteWMIC,
        VBScript,
        WaspPowerShell,
        PowerShell,
        PowerShellLocal,
        PowershellFromFile,
        CommandLine,
        AppleScript,
        PSExec,
        SSHCommandLine,
        Template,
        WMI,
    }
}
