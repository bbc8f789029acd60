namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The lock of the program itself. It is not set up here: no account is asked a second
    /// factor when the program opens.
    /// </summary>
    public static class LockService
    {
        public static string DuoAuthenticationAccountName => string.Empty;
    }
}
