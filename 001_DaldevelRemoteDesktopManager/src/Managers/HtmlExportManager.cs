/*
 * Static pass-through to HtmlExportService for exporting connections to an HTML string and for the
 * date and image values it puts in rows.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class HtmlExportManager
    {
        /// <summary>
        /// A null dateTime and the short-format default are both passed on as is.
        /// </summary>
        internal static string GetRowValueDate(DateTime? dateTime, bool longDateFormat = false) => HtmlExportService.GetRowValueDate(dateTime, longDateFormat);

        internal static string Export(System.Collections.Generic.List<Connection> connections, string title, HtmlExportParameters parameters)
            => HtmlExportService.Export(connections, title, parameters);

        internal static string GetImageFromConnection(Connection connection) => HtmlExportService.GetImageFromConnection(connection);
    }
}
