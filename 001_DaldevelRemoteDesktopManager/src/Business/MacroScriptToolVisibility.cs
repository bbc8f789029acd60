namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where a macro, script or tool is offered by default.
    /// </summary>
    public enum MacroScriptToolVisibility
    {
        Core,
        SessionHost,
    }
}
