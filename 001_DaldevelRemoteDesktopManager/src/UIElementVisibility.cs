namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Whether an element of the desktop shows the program.
    /// </summary>
    public enum UIElementVisibility
    {
        Default,
        Always,
        Never,
    }
}
