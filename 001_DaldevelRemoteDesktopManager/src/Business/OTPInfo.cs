namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How one-time codes are made for an account, as an otpauth:// address gives it.
    /// </summary>
    public class OTPInfo
    {
        public string Algorithm { get; set; } = "SHA1";

        public int Digits { get; set; } = 6;

        public string Issuer { get; set; }

        public string Label { get; set; }

        public int Period { get; set; } = 30;

        public string Secret { get; set; }
    }
}
