using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The program itself.
    /// </summary>
    static class ApplicationManager
    {
        internal static ApplicationDescriptor Descriptor { get; } = new ApplicationDescriptor();
    }
}
