using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Which family an entry belongs to: session, data entry, credential, document, contact,
    /// folder... An entry kept as a template belongs to its family only when
    /// <c>includeTemplates</c> is set.
    /// </summary>
    static class ConnectionDefinitionManager
    {
        /// <summary>
        /// The kinds of entries that open nothing themselves.
        /// </summary>
        private static readonly ConnectionType[] NonSessionTypes =
        {
            ConnectionType.Credential, ConnectionType.DataEntry, ConnectionType.Document, ConnectionType.Group, ConnectionType.Root,
            ConnectionType.Contact, ConnectionType.EntryTemplate, ConnectionType.PrivateKey, ConnectionType.Shortcut, ConnectionType.Sync,
            ConnectionType.AddOn, ConnectionType.SessionTool,
        };

        internal static bool IsContactType(Connection connection, bool includeTemplates = true) => IsOfType(connection, includeTemplates, ConnectionType.Contact);

        internal static bool IsCredentialType(Connection connection, bool includeTemplates = true) => IsOfType(connection, includeTemplates, ConnectionType.Credential);

        internal static bool IsDataEntryType(Connection connection, bool includeTemplates = true) => IsOfType(connection, includeTemplates, ConnectionType.DataEntry);

        internal static bool IsDocumentType(Connection connection, bool includeTemplates = true) => IsOfType(connection, includeTemplates, ConnectionType.Document);

        internal static bool IsGroupType(Connection connection, bool includeTemplates = true) => IsOfType(connection, includeTemplates, ConnectionType.Group);

        /// <summary>
        /// An entry that plays other entries in turn; the program has no such kind.
        /// </summary>
        internal static bool IsPlaylistType(Connection connection, bool includeTemplates = true) => false;

        /// <summary>
        /// An entry that opens a session of its own: a kind the program has a session type for,
        /// outside the families that open nothing.
        /// </summary>
        internal static bool IsSessionType(Connection connection, bool includeTemplates = true)
            => IsCounted(connection, includeTemplates) && !NonSessionTypes.Contains(connection.ConnectionType) && Kernel.ConnectionTypeService.Find(connection) != null;

        internal static bool IsSessionToolType(Connection connection, bool includeTemplates = true) => IsOfType(connection, includeTemplates, ConnectionType.SessionTool);

        internal static bool IsSyncType(Connection connection, bool includeTemplates = true) => IsOfType(connection, includeTemplates, ConnectionType.Sync);

        /// <summary>
        /// An entry that opens a VPN through one of the VPN add-ons (its VPN settings).
        /// </summary>
        internal static bool IsVPNType(Connection connection, bool includeTemplates = true)
            => IsCounted(connection, includeTemplates) && VPNTypeManager.FindAddOn(connection) != null;

        /// <summary>
        /// A data entry of the web kinds: a web site or its credentials.
        /// </summary>
        internal static bool IsWebDataEntry(Connection connection, bool includeTemplates = true)
            => IsDataEntryType(connection, includeTemplates) && (connection.DataEntry.HasType(DataEntryConnectionType.Web) || connection.DataEntry.HasType(DataEntryConnectionType.WebCredential));

        private static bool IsCounted(Connection connection, bool includeTemplates) => connection != null && (includeTemplates || !connection.IsTemplate);

        private static bool IsOfType(Connection connection, bool includeTemplates, ConnectionType connectionType)
            => IsCounted(connection, includeTemplates) && connection.ConnectionType == connectionType;
    }
}
