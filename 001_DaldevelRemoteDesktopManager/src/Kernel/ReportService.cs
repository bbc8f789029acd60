/*
 * Keeps a fixed table of five built-in reports, each with an ID, a name and a resource name.
 * GetReportDescriptor looks a report up by ID, while the template properties and
 * GetResourceContent read a resource's text through ManifestManager by putting the reports
 * resource prefix in front of the resource name.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The built-in reports and their templates, kept as resources
    /// "Daldevel.RemoteDesktopManager.Resources.Reports.NAME".
    /// </summary>
    public static class ReportService
    {
        /// <summary>
        /// The template properties below pick their report by position in this array, so reordering
        /// it or inserting into it changes which template each property returns.
        /// </summary>
        private static readonly ReportDescriptor[] Descriptors =
        {
            new ReportDescriptor(new Guid("5d7a3c52-6b1e-4c8e-9a30-1f4e2b6c7d81"), "ConnectionExpiredEntryReport", "ConnectionExpiredEntryReport.html"),
            new ReportDescriptor(new Guid("a1c9e0f4-2d3b-4a6f-8e57-3b9c0d1e2f43"), "ConnectionExpiredPassportReport", "ConnectionExpiredPassportReport.html"),
            new ReportDescriptor(new Guid("c3e5f7a9-4b6d-4f81-9a2c-5d7e9f1a3b65"), "ConnectionExpiredWarantyReport", "ConnectionExpiredWarantyReport.html"),
            new ReportDescriptor(new Guid("e7f9a1b3-6c8d-4e02-8b4d-7f9a1b3c5d87"), "ConnectionStatusReport", "ConnectionStatusReport.html"),
            new ReportDescriptor(new Guid("0b2d4f61-8e0a-4c24-9d6f-9b1c3d5e7f09"), "SharedConnectionLogReport", "SharedConnectionLogReport.html"),
        };

        /// <summary>
        /// Each template is read from the resources again on every get, with nothing cached; the
        /// result is null when the resource is absent.
        /// </summary>
        public static string ConnectionExpiredEntryReportTemplate => GetResourceContent(Descriptors[0].ResourceName);

        public static string ConnectionExpiredPassportReportTemplate => GetResourceContent(Descriptors[1].ResourceName);

        public static string ConnectionExpiredWarantyReportTemplate => GetResourceContent(Descriptors[2].ResourceName);

        public static string ConnectionStatusReportTemplate => GetResourceContent(Descriptors[3].ResourceName);

        public static string SharedConnectionLogReportTemplate => GetResourceContent(Descriptors[4].ResourceName);

        /// <summary>
        /// The built-in report of the ID; null for an unknown one.
        /// </summary>
        public static ReportDescriptor GetReportDescriptor(Guid reportID) => Descriptors.FirstOrDefault(d => d.ID == reportID);

        /// <summary>
        /// The text of a report resource; null when there is none of that name.
        /// </summary>
        public static string GetResourceContent(string resourceName)
            => ManifestManager.GetText("Daldevel.RemoteDesktopManager.Resources.Reports." + resourceName);
    }
}
