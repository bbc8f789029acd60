/*
 * Holds a process-wide IsPowerShell flag that callers set and read. OpenCmdLet is not supported
 * here and throws PlatformNotSupportedException on every call.
 */
using Microsoft.Win32;
using System;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PowerShellManager
    {
        private const string ModuleName = "ModuleName";
        private const string RemoteDesktopManagerSnapInPath = @"SOFTWARE\Wow6432Node\Microsoft\PowerShell\1\PowerShellSnapIns\{0}";

        public static bool IsPowerShell
        {
            get;
            set;
        }

        public static void OpenCmdLet() 
        {
            throw new PlatformNotSupportedException();
        }
    }
}
