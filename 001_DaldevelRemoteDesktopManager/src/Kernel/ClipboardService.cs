using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The system clipboard, written on the GTK thread from any thread.
    /// </summary>
    public static class ClipboardService
    {
        public static void Copy(string value) => ThreadManager.Invoke(() => ClipboardManager.SetText(value));
    }
}
