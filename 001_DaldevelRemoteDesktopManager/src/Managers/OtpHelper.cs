using System;
using System.Linq;
using System.Web;
using Daldevel.RemoteDesktopManager.Business;
using OtpNet;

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
        /// The one-time password settings that give the entry its code: its own key, the nearest
        /// folder's settings for Inherit, the entry it names for Repository; null when they give
        /// no key.
        /// </summary>
        internal static OTPConnection FindOTP(Connection connection)
        {
            switch (connection?.OTP.SourceMode)
            {
                case CredentialSourceMode.Specific:
                    return string.IsNullOrWhiteSpace(connection.OTP.Key) ? null : connection.OTP;
                case CredentialSourceMode.Inherit:
                    return FindOTP(GroupConnectionTypeManager.GetInheritedGroups(connection, true).FirstOrDefault(parent => parent.OTP.SourceMode != CredentialSourceMode.Inherit));
                case CredentialSourceMode.Repository:
                    var holder = EngineCurrencyManager.DataSourceEngine?.FindConnection(connection.OTP.ConnectionID);
                    return holder?.OTP.SourceMode == CredentialSourceMode.Specific ? FindOTP(holder) : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The current code of the entry's one-time password (RFC 6238), of the size, hash and
        /// time step its settings give; null when it has none.
        /// </summary>
        internal static string GetOTPCode(Connection connection)
        {
            var otp = FindOTP(connection);
            if (otp == null)
            {
                return null;
            }

            var mode = otp.HashAlgorithm switch
            {
                OTPHashAlgorithm.SHA256 => OtpHashMode.Sha256,
                OTPHashAlgorithm.SHA512 => OtpHashMode.Sha512,
                _ => OtpHashMode.Sha1,
            };
            var key = Base32Encoding.ToBytes(ParseOTPString(otp.Key).Secret);
            return new Totp(key, otp.TimeStep > 0 ? otp.TimeStep : 30, mode, 6 + (int)otp.CodeSize).ComputeTotp();
        }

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
