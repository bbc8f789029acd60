/*
 * Static pass-through to ImportExportService for writing connections to an RDM string or file,
 * reading them back from a file, unprotecting content and building a connection from RDP text.
 * Every method forwards all of its arguments, defaults included, in the same order.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class ImportExportManager
    {
        public static Connection BuildRDPConnection(string rdpContent) => ImportExportService.BuildRDPConnection(rdpContent);

        /// <summary>
        /// Only the string export has showWaitProgress (default true); ExportToRDMFile lacks it.
        /// Both exports default to Xml serialization and RDMExportVersion.Version2, and a null
        /// masterKey is forwarded as null.
        /// </summary>
        internal static string ExportToRDMString(Connection[] connections, bool includeCredentials, bool includeAttachments, bool logExport, bool includeRelated, SecureString masterKey = null, bool removeAllGroups = false, bool includeSecurityGroups = false, bool excludeShortcuts = false, bool showWaitProgress = true, SerializationFormat serializationFormat = SerializationFormat.Xml, RDMExportVersion version = RDMExportVersion.Version2)
            => ImportExportService.ExportToRDMString(connections, includeCredentials, includeAttachments, logExport, includeRelated, masterKey, removeAllGroups, includeSecurityGroups, excludeShortcuts, showWaitProgress, serializationFormat, version);

        internal static void ExportToRDMFile(string fileName, Connection[] connections, bool includeCredentials, bool includeAttachments, bool logExport, bool includeRelated, SecureString masterKey = null, bool removeAllGroups = false, bool includeSecurityGroups = false, bool excludeShortcuts = false, SerializationFormat serializationFormat = SerializationFormat.Xml, RDMExportVersion version = RDMExportVersion.Version2) => ImportExportService.ExportToRDMFile(fileName, connections, includeCredentials, includeAttachments, logExport, includeRelated, masterKey, removeAllGroups, includeSecurityGroups, excludeShortcuts, serializationFormat, version);

        /// <summary>
        /// Here the key is a plain string defaulting to null, unlike the SecureString used on
        /// export, and it goes to the service unchanged.
        /// </summary>
        internal static Connection[] ReadConnectionsFromRDMFile(string fileName, string masterkey = null) => ImportExportService.ReadConnectionsFromRDMFile(fileName, masterkey);

        internal static string Unprotect(string content, string masterKey) => ImportExportService.Unprotect(content, masterKey);
    }
}
