using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through to HtmlExportService. A null date is accepted by the nullable type and
    /// forwarded.
    /// </summary>
    static class HtmlExportManager
    {
        internal static string GetRowValueDate(DateTime? dateTime, bool longDateFormat = false) => HtmlExportService.GetRowValueDate(dateTime, longDateFormat);
    }
}
