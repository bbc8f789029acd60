namespace Daldevel.RemoteDesktopManager.Business.Licenses
{
    /// <summary>
    /// The licence a serial stands for. This client reads no serial (see RegistrationService),
    /// so no serial gives a licence and there is nothing to warn about.
    /// </summary>
    public sealed class LicoriceLicense
    {
        private LicoriceLicense()
        {
        }

        public static LicoriceLicense Create(string serial) => null;

        public bool IsExpired() => true;

        public bool IsExpiringSoon() => false;
    }
}
