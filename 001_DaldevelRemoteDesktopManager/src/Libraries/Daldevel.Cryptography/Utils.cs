/*
 * Converts between bytes, UTF-8 text, base64 and base64url for the values of Managed. Base64
 * errors become DaldevelCryptoException so callers catch one type, and null text is read as empty.
 * ValidateHeaderFromBase64 checks a value's header without opening it.
 */
using System;
using System.Text;

namespace Daldevel.Cryptography
{
    /// <summary>
    /// Conversions of keys and encrypted values: base64, base64url (no padding) and UTF-8.
    /// </summary>
    public static class Utils
    {
        public static byte[] Base64StringToByteArray(string base64) => DecodeFromBase64(base64);

        public static string ByteArrayToUtf8String(byte[] bytes) => Encoding.UTF8.GetString(bytes);

        public static byte[] DecodeFromBase64(string base64)
        {
            try
            {
                // Null decodes to an empty array rather than throwing.
                return Convert.FromBase64String(base64 ?? string.Empty);
            }
            catch (FormatException e)
            {
                throw new DaldevelCryptoException("The value is not base64.", e);
            }
        }

        public static byte[] DecodeFromBase64Url(string base64Url)
        {
            var base64 = (base64Url ?? string.Empty).Replace('-', '+').Replace('_', '/');
            // Restores the padding: a 6-character input gets (4 - 6 % 4) % 4 = 2 "=" signs, and
            // one of 8 characters gets none.
            return DecodeFromBase64(base64.PadRight(base64.Length + ((4 - base64.Length % 4) % 4), '='));
        }

        public static string EncodeToBase64String(byte[] bytes) => Convert.ToBase64String(bytes);

        /// <summary>
        /// Drops the padding and swaps + and / for - and _, the inverse of DecodeFromBase64Url.
        /// </summary>
        public static string EncodeToBase64UrlString(byte[] bytes)
            => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        public static byte[] StringToUtf8ByteArray(string text) => Encoding.UTF8.GetBytes(text ?? string.Empty);

        /// <summary>
        /// True when <paramref name="base64"/> is an encrypted value of <paramref name="dataType"/>.
        /// </summary>
        public static bool ValidateHeaderFromBase64(string base64, DataType dataType)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return false;
            }

            try
            {
                // Checks the magic bytes and DataType through HasHeader, not the scheme or whether
                // the value opens. Invalid base64 gives false here instead of an exception.
                return Managed.HasHeader(Convert.FromBase64String(base64), dataType);
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
