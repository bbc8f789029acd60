using System.Text;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public static partial class RtfHelperService
    {
        /// <summary>
        /// A plain RTF document holding the text: new lines become paragraphs, tabs stay tabs, and
        /// characters outside ASCII are written as Unicode control words.
        /// </summary>
        public static string ToRtf(string text)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0\uc1{\fonttbl{\f0 Sans;}}\f0 ");
            foreach (var c in text ?? string.Empty)
            {
                switch (c)
                {
                    // Backslash and braces are RTF syntax, so each is escaped with a backslash.
                    case '\\':
                    case '{':
                    case '}':
                        rtf.Append('\\').Append(c);
                        break;
                    // '\r' is dropped, so a "\r\n" pair gives a single \par.
                    case '\r':
                        break;
                    case '\n':
                        rtf.Append(@"\par ");
                        break;
                    case '\t':
                        rtf.Append(@"\tab ");
                        break;
                    default:
                        if (c > 127)
                        {
                            rtf.Append(@"\u").Append((short)c).Append('?');
                        }
                        else
                        {
                            rtf.Append(c);
                        }

                        break;
                }
            }

            return rtf.Append('}').ToString();
        }
    }
}
