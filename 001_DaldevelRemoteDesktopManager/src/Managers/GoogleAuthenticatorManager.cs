using OtpNet;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Time-based one-time codes (RFC 6238) of a Base32 shared key, as authenticator apps make them.
    /// </summary>
    public static class GoogleAuthenticatorManager
    {
        private const int DefaultInterval = 30;

        /// <summary>
        /// A new random shared key, Base32.
        /// </summary>
        public static string GenerateSecret() => Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));

        /// <summary>
        /// The current six-digit code of the key; an interval of 0 or less means 30 seconds.
        /// </summary>
        public static string GetPassword(string key, int interval = DefaultInterval)
            => CreateTotp(key, interval).ComputeTotp();

        /// <summary>
        /// True when the code is the current code of the key, or the one just before or after it.
        /// </summary>
        public static bool ValidatePassword(string key, string code, int interval = DefaultInterval)
            => !string.IsNullOrEmpty(code) && CreateTotp(key, interval).VerifyTotp(code.Trim(), out _, VerificationWindow.RfcSpecifiedNetworkDelay);

        private static Totp CreateTotp(string key, int interval)
            => new Totp(Base32Encoding.ToBytes(key), interval > 0 ? interval : DefaultInterval);
    }
}
