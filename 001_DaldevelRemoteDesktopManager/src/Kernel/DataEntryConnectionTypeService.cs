using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The data entry types of the program, and the audit of what users copy or use from data
    /// entries.
    /// </summary>
    public class DataEntryConnectionTypeService
    {
        private static readonly Lazy<DataEntryConnectionTypeDescriptor[]> AllDescriptors = new Lazy<DataEntryConnectionTypeDescriptor[]>(DescriptorCatalog.CreateAll<DataEntryConnectionTypeDescriptor>);

        public static DataEntryConnectionTypeDescriptor[] Descriptors => AllDescriptors.Value;

        /// <summary>
        /// Raised for each use of an entry's data written to the audit: the entry, what was used and
        /// the comment the user gave.
        /// </summary>
        public static event Action<Connection, string, OpenSessionComment> Audited;

        public static DataEntryConnectionTypeDescriptor Find(DataEntryConnectionType connectionType, string connectionSubType)
            => Descriptors.FirstOrDefault(descriptor => descriptor.IsOfType(connectionType, connectionSubType));

        /// <summary>
        /// "DataEntry.Bank", or with a sub-type "DataEntry.Bank.Sub".
        /// </summary>
        public static string GetTypeID(DataEntryConnectionType connectionType, string connectionSubType)
            => $"{ConnectionType.DataEntry}.{connectionType}" + (string.IsNullOrEmpty(connectionSubType) ? string.Empty : "." + connectionSubType);

        public static void SuppliedLoginCredentials(Connection connection, OpenSessionComment comment)
            => Audit(connection, "Login credentials supplied", comment);

        /// <summary>
        /// Writes to the audit that a value of the entry was copied.
        /// </summary>
        public static void TouchCopyCustomData(Connection connection, string customDataLabel, OpenSessionComment prompt = null)
            => Audit(connection, "Copied " + customDataLabel, prompt);

        public static void TouchLoginCredentials(Connection connection, OpenSessionComment prompt)
            => Audit(connection, "Login credentials used", prompt);

        private static void Audit(Connection connection, string action, OpenSessionComment comment)
        {
            LogManager.LogDebug($"{action}: {connection?.Name} ({connection?.ID}){(string.IsNullOrEmpty(comment?.Comment) ? string.Empty : " - " + comment.Comment)}", DebugLevel.Info);
            Audited?.Invoke(connection, action, comment);
        }
    }
}
