using System.Globalization;
using System.Text;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Reads the text of RTF documents.
    /// </summary>
    public static partial class RtfHelperService
    {
        /// <summary>
        /// Control words whose group holds no text of the document.
        /// </summary>
        private static readonly string[] SkippedDestinations = { "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "listtable", "listoverridetable", "rsidtbl", "generator", "xmlnstbl", "themedata", "colorschememapping", "latentstyles", "datastore" };

        /// <summary>
        /// The text of the RTF: paragraphs and line breaks as new lines, tabs, special and Unicode
        /// characters kept, formatting dropped. Text that is not RTF is given back as it is.
        /// </summary>
        public static string ToText(string rtf)
        {
            if (!StringUtils.IsRtf(rtf))
            {
                return rtf ?? string.Empty;
            }

            var text = new StringBuilder();
            // skipDepth is the depth of the group being skipped, or -1 when nothing is skipped;
            // depth counts the braces that are open.
            var skipDepth = -1;
            var depth = 0;
            var unicodeSkip = 1;
            var pendingSkip = 0;
            for (var i = 0; i < rtf.Length; i++)
            {
                var c = rtf[i];
                if (c == '{')
                {
                    depth++;
                    continue;
                }

                if (c == '}')
                {
                    // Only the brace that closes the skipped group ends the skip. Nested groups
                    // inside it just move depth up and down.
                    if (depth == skipDepth)
                    {
                        skipDepth = -1;
                    }

                    depth--;
                    continue;
                }

                var skipping = skipDepth >= 0;
                if (c == '\\')
                {
                    i++;
                    if (i >= rtf.Length)
                    {
                        break;
                    }

                    c = rtf[i];
                    // An escaped backslash or brace is literal text.
                    if (c == '\\' || c == '{' || c == '}')
                    {
                        Append(text, c, skipping, ref pendingSkip);
                        continue;
                    }

                    if (c == '*')
                    {
                        // \* marks an ignorable destination, so the current group is skipped. A
                        // skip already running keeps its outer depth and ends at the outer brace.
                        skipDepth = skipDepth >= 0 ? skipDepth : depth;
                        continue;
                    }

                    if (c == '\'')
                    {
                        // \'hh is one byte, read as Latin-1: \'e9 gives 'é'. The two hex digits
                        // are stepped over by i += 2.
                        if (i + 2 < rtf.Length && int.TryParse(rtf.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code))
                        {
                            Append(text, Encoding.Latin1.GetString(new[] { (byte)code })[0], skipping, ref pendingSkip);
                        }

                        i += 2;
                        continue;
                    }

                    // Of the other non-letter controls, \~ becomes a plain space and the rest add
                    // nothing.
                    if (!char.IsLetter(c))
                    {
                        if (c == '~')
                        {
                            Append(text, ' ', skipping, ref pendingSkip);
                        }

                        continue;
                    }

                    var start = i;
                    while (i < rtf.Length && char.IsLetter(rtf[i]))
                    {
                        i++;
                    }

                    var word = rtf.Substring(start, i - start);
                    var numberStart = i;
                    if (i < rtf.Length && (rtf[i] == '-' || char.IsDigit(rtf[i])))
                    {
                        i++;
                        while (i < rtf.Length && char.IsDigit(rtf[i]))
                        {
                            i++;
                        }
                    }

                    int.TryParse(rtf.Substring(numberStart, i - numberStart), out var number);
                    // A space after a control word is its delimiter, and the loop's i++ consumes
                    // it. Any other character is stepped back onto, so the next pass reads it.
                    if (i < rtf.Length && rtf[i] != ' ')
                    {
                        i--;
                    }

                    // The skip starts at the depth of the group holding the destination, such as
                    // {\fonttbl ...}.
                    if (System.Array.IndexOf(SkippedDestinations, word) >= 0)
                    {
                        skipDepth = skipDepth >= 0 ? skipDepth : depth;
                    }
                    else if (word == "par" || word == "line")
                    {
                        Append(text, '\n', skipping, ref pendingSkip);
                    }
                    else if (word == "tab")
                    {
                        Append(text, '\t', skipping, ref pendingSkip);
                    }
                    else if (word == "uc")
                    {
                        unicodeSkip = number;
                    }
                    else if (word == "u")
                    {
                        Append(text, (char)(number < 0 ? number + 65536 : number), skipping, ref pendingSkip);
                        pendingSkip = unicodeSkip;
                    }

                    continue;
                }

                // Raw line breaks in RTF source are layout only; paragraphs come from \par and
                // \line.
                if (c == '\r' || c == '\n')
                {
                    continue;
                }

                Append(text, c, skipping, ref pendingSkip);
            }

            // Removes the newlines left by the closing \par.
            return text.ToString().TrimEnd('\n');
        }

        private static void Append(StringBuilder text, char c, bool skipping, ref int pendingSkip)
        {
            if (pendingSkip > 0)
            {
                pendingSkip--;
                return;
            }

            if (!skipping)
            {
                text.Append(c);
            }
        }
    }
}
