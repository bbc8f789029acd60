namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The look of the program.
    /// </summary>
    public enum LinuxUITheme
    {
        Default,
        Light,
        Dark,
        Nebula,
    }
}
