/*
 * Small string helpers for comparing, joining, quoting, UTF-8 byte conversion, RTF detection, GUID
 * parsing, XML escaping and moving text into and out of SecureString. Most of them treat null as
 * empty text through NullToEmpty, so callers get an empty string, empty bytes or an empty
 * SecureString instead of an exception.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Daldevel.Utils
{
    public static class StringUtils
    {
        public static bool AreCaseInsensitiveEquals(string a, string b)
            => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A null array gives empty text.
        /// </summary>
        public static string Concat(string[] values, string separator)
            => values == null ? string.Empty : string.Join(separator, values);

        /// <summary>
        /// Wraps the value in double quotes unless it is already quoted.
        /// </summary>
        public static string EnsureQuote(string value)
        {
            value = NullToEmpty(value);
            // The length test keeps a lone quote from counting as quoted: abc gives "abc", "abc"
            // is returned as it is, and a single " becomes three quotes.
            return value.StartsWith("\"") && value.EndsWith("\"") && value.Length > 1 ? value : "\"" + value + "\"";
        }

        public static string FromBytes(byte[] bytes)
            => bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// Leading whitespace is skipped, and the match is ordinal and case-sensitive, so text that
        /// begins with spaces and then {\rtf is counted as RTF.
        /// </summary>
        public static bool IsRtf(string value)
            => value != null && value.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal);

        public static string NullToEmpty(string value) => value ?? string.Empty;

        public static string SecureStringToString(SecureString value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // The unmanaged copy is zeroed and freed in the finally block, even when reading it
            // back throws.
            var pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(pointer) ?? string.Empty;
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }

        public static byte[] ToBytes(string value)
            => Encoding.UTF8.GetBytes(NullToEmpty(value));

        /// <summary>
        /// Null, empty or malformed text gives <see cref="Guid.Empty"/>.
        /// </summary>
        public static Guid ToGuid(string value)
            => Guid.TryParse(value, out var guid) ? guid : Guid.Empty;

        public static SecureString ToSecureString(string value)
        {
            var secure = new SecureString();
            foreach (var c in NullToEmpty(value))
            {
                secure.AppendChar(c);
            }

            // The result is read-only, so callers cannot append to or change it.
            secure.MakeReadOnly();
            return secure;
        }

        public static string XmlEncode(string value)
            => System.Security.SecurityElement.Escape(NullToEmpty(value));
    }
}
