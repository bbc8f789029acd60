namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Sends keys to the window that has the keyboard focus.
    /// </summary>
    static class SendKeyManager
    {
        internal static KeyboardSimulator KeyboardSimulator { get; } = new KeyboardSimulator();
    }
}
