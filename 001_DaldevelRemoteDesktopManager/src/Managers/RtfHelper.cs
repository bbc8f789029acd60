/*
 * Converts plain text to RTF and back by forwarding each string unchanged to RtfHelperService,
 * which does all the work.
 */
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through to RtfHelperService.
    /// </summary>
    static class RtfHelper
    {
        internal static string ToRtf(string text) => RtfHelperService.ToRtf(text);

        internal static string ToText(string rtf) => RtfHelperService.ToText(rtf);
    }
}
