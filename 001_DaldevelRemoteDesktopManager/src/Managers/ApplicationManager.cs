using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The program itself.
    /// </summary>
    static partial class ApplicationManager
    {
        internal static ApplicationDescriptor Descriptor { get; } = new ApplicationDescriptor();

        /// <summary>
        /// The version of the program, as sent to servers.
        /// </summary>
        internal static string Version => typeof(ApplicationManager).Assembly.GetName().Version?.ToString() ?? "1.0.0.0";
    }
}
