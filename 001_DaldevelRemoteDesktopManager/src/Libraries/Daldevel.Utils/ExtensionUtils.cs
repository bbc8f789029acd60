using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace Daldevel.Utils
{
    public static class ExtensionUtils
    {
        public static void ForEach<T>(this IEnumerable<T> values, Action<T> action)
        {
            foreach (var value in values)
            {
                action(value);
            }
        }

        /// <summary>
        /// The messages of the exception and of all its inner exceptions, one a line.
        /// </summary>
        public static string GetAllMessages(this Exception exception)
        {
            var messages = new List<string>();
            for (var current = exception; current != null; current = current.InnerException)
            {
                messages.Add(current.Message);
            }

            return string.Join(Environment.NewLine, messages);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> values) => values == null || !values.Any();

        /// <summary>
        /// Restores the "\r\n" line breaks that XML reading turns into "\n".
        /// </summary>
        public static string ReplaceXmlLine(this string value)
            => value == null ? null : Regex.Replace(value, "(?<!\r)\n", "\r\n");

        /// <summary>
        /// Like Substring, but a start or length out of range, -1 included, is cut to the text.
        /// </summary>
        public static string SafeSubstring(this string value, int startIndex)
            => value.SafeSubstring(startIndex, int.MaxValue);

        public static string SafeSubstring(this string value, int startIndex, int length)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            startIndex = Math.Clamp(startIndex, 0, value.Length);
            length = Math.Clamp(length, 0, value.Length - startIndex);
            return value.Substring(startIndex, length);
        }

        public static string ToHex(this byte[] bytes)
            => bytes == null ? string.Empty : Convert.ToHexString(bytes);

        public static Guid ToGuid(this string value) => StringUtils.ToGuid(value);

        public static SecureString ToSecureString(this string value) => StringUtils.ToSecureString(value);

        /// <summary>
        /// True for null or no items; a string is empty when it has no characters.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> values) => values.IsNullOrEmpty();

        /// <summary>
        /// An ID that is a Guid already, as the callers of <see cref="ToGuid(string)"/> read IDs.
        /// </summary>
        public static Guid ToGuid(this Guid value) => value;
    }
}
