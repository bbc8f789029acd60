namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The group a macro, script or tool type is listed under.
    /// </summary>
    public enum MacroScriptToolCategory
    {
        Tools,
        Scripts,
        System,
    }
}
