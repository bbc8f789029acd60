using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Facts about the running program.
    /// </summary>
    public static class SystemService
    {
        public static string AssemblyVersion => typeof(SystemService).Assembly.GetName().Version?.ToString();

        public static string DotNetRunTime => RuntimeInformation.FrameworkDescription;

        /// <summary>
        /// True when the program runs under a debugger.
        /// </summary>
        public static bool IsDevelopmentComputer => Debugger.IsAttached;

        public static string RunningArchitectureBit => Environment.Is64BitProcess ? "64-bit" : "32-bit";
    }
}
