/*
 * Static facade over ReportService that exposes report template strings and reads a named
 * resource's content. The templates cover expired entries, passports and warranties, connection
 * status and shared connection logs.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class ReportManager
    {
        internal static string ConnectionExpiredEntryReportTemplate => ReportService.ConnectionExpiredEntryReportTemplate;

        internal static string ConnectionExpiredPassportReportTemplate => ReportService.ConnectionExpiredPassportReportTemplate;

        internal static string ConnectionExpiredWarantyReportTemplate => ReportService.ConnectionExpiredWarantyReportTemplate;

        internal static string ConnectionStatusReportTemplate => ReportService.ConnectionStatusReportTemplate;

        internal static string SharedConnectionLogReportTemplate => ReportService.SharedConnectionLogReportTemplate;

        /// <summary>
        /// Unlike the fixed templates above, this takes any resource name and returns that
        /// resource's content as text.
        /// </summary>
        internal static string GetResourceContent(string resourceName) 
            => ReportService.GetResourceContent(resourceName);
    }
}
