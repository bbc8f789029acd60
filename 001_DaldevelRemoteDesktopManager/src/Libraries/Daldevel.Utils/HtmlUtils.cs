/*
 * URL-decodes text; null comes back as null rather than being decoded.
 */
using System.Net;

namespace Daldevel.Utils
{
    public static class HtmlUtils
    {
        public static string UrlDecode(string value) => value == null ? null : WebUtility.UrlDecode(value);
    }
}
