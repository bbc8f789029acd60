// The preferences pages name this enum without importing its namespace.
global using LinuxUITheme = Daldevel.RemoteDesktopManager.Business.LinuxUITheme;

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
