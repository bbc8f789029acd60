/*
 * Exposes SystemService's runtime facts, read from the service on every access: assembly version,
 * .NET runtime, architecture bitness and a development-computer flag.
 */
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class SystemManager
    {
        internal static string AssemblyVersion => SystemService.AssemblyVersion;

        internal static string DotNetRunTime => SystemService.DotNetRunTime;

        internal static bool IsDevelopmentComputer => SystemService.IsDevelopmentComputer;

        internal static string RunningArchitectureBit => SystemService.RunningArchitectureBit;
    }
}
