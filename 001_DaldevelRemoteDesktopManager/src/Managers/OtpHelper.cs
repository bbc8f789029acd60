using System;
using System.Web;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads one-time code settings.
    /// </summary>
    public static partial class OtpHelper
    {
        /// <summary>
        /// Six digits every 30 seconds with SHA-1, and no secret.
        /// </summary>
        public static OTPInfo GetDefaultOTPInfo() => new OTPInfo();

        /// <summary>
        /// Reads "otpauth://totp/Label?secret=...&amp;issuer=...&amp;digits=...&amp;period=...&amp;algorithm=...";
        /// any other text is taken as the secret itself.
        /// </summary>
        public static OTPInfo ParseOTPString(string value)
        {
            var info = GetDefaultOTPInfo();
            if (string.IsNullOrWhiteSpace(value))
            {
                return info;
            }

            if (!value.StartsWith("otpauth://", StringComparison.OrdinalIgnoreCase) || !Uri.TryCreate(value, UriKind.Absolute, out var uri))
            {
                info.Secret = value.Replace(" ", string.Empty);
                return info;
            }

            info.Label = Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/'));
            var query = HttpUtility.ParseQueryString(uri.Query);
            info.Secret = query["secret"];
            info.Issuer = query["issuer"];
            if (int.TryParse(query["digits"], out var digits))
            {
                info.Digits = digits;
            }

            if (int.TryParse(query["period"], out var period))
            {
                info.Period = period;
            }

            if (!string.IsNullOrEmpty(query["algorithm"]))
            {
                info.Algorithm = query["algorithm"].ToUpperInvariant();
            }

            return info;
        }
    }
}
