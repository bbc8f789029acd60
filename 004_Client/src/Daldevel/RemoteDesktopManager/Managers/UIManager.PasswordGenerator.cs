namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Kernel;

    internal static partial class UIManager
    {
        /// <summary>
        /// Shows the password generator; returns the password when the user takes it (only when
        /// <paramref name="allowUse"/>), else null.
        /// </summary>
        public static string ShowPasswordGenerator(bool allowUse, Business.PasswordConfiguration configuration = null)
            => UIService.ShowPasswordGenerator(allowUse);
    }
}
