using System.Text;
using System.Xml;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes the XML export of entries.
    /// </summary>
    static class ExportXmlManager
    {
        /// <summary>
        /// Appends the node as a line; with <paramref name="skipEmpty"/> an empty value writes
        /// nothing.
        /// </summary>
        internal static void AddXmlNode(StringBuilder builder, string name, string value, bool skipEmpty)
        {
            if (skipEmpty && string.IsNullOrEmpty(value))
            {
                return;
            }

            builder.AppendLine(GetXmlNode(name, value));
        }

        /// <summary>
        /// "&lt;Name&gt;value&lt;/Name&gt;", the name and the value encoded for XML.
        /// </summary>
        internal static string GetXmlNode(string name, string value)
            => string.Format("<{0}>{1}</{0}>", XmlConvert.EncodeName(name), StringUtils.XmlEncode(value));
    }
}
