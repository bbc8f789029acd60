using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the selection of a source is, read once when an action is checked: which node is
    /// selected (the root, a folder, an entry) and what the entry allows.
    /// </summary>
    public class ConnectionControlStates
    {
        public ConnectionControlStates(IConnectionSource source)
        {
            this.CurrentConnection = source?.CurrentConnection;
        }

        /// <summary>
        /// The selected node's entry, a folder or the root included; null when none.
        /// </summary>
        public Connection CurrentConnection { get; }

        /// <summary>
        /// The selected entry, folders included.
        /// </summary>
        public Connection ConnectionWithGroup => this.CurrentConnection;

        /// <summary>
        /// The selected entry; null when a folder, the root or nothing is selected.
        /// </summary>
        public Connection Connection => this.IsGroupSelected || this.IsRootSelected ? null : this.CurrentConnection;

        /// <summary>
        /// The selected entry when exactly one node is selected.
        /// </summary>
        public Connection SingleConnection => this.IsSingle ? this.CurrentConnection : null;

        public bool HasConnection => this.Connection != null;

        /// <summary>
        /// The tree selects one node at a time: true when a node with an entry is selected.
        /// </summary>
        public bool IsSingle => this.CurrentConnection != null;

        public bool IsGroupSelected => this.CurrentConnection?.ConnectionType == ConnectionType.Group;

        public bool IsRootSelected => this.CurrentConnection?.ConnectionType == ConnectionType.Root;

        public bool IsDataEntry => this.CurrentConnection?.ConnectionType == ConnectionType.DataEntry;

        public bool IsContact => this.CurrentConnection?.ConnectionType == ConnectionType.Contact;

        public bool IsDocument => this.CurrentConnection?.ConnectionType == ConnectionType.Document;

        public bool IsSessionScriptTools => this.CurrentConnection?.ConnectionType == ConnectionType.SessionTool;

        /// <summary>
        /// Play lists are not entries of the tree in this program.
        /// </summary>
        public bool IsPlayList => false;

        /// <summary>
        /// The type of the selected entry is one this program knows.
        /// </summary>
        public bool CurrentConnectionSupported => this.CurrentConnection != null && ConnectionTypeManager.Find(this.CurrentConnection) != null;

        /// <summary>
        /// The entry may be changed: the data source is writable and the user may edit it.
        /// </summary>
        public bool CanEdit => this.HasConnection && !DataSourceManager.IsReadOnly && SecurityRoleManager.HasAccess(this.Connection, SecurityRoleRight.Edit);

        /// <summary>
        /// The entry holds a password the user may copy or see.
        /// </summary>
        public bool CanCopyPassword => this.HasConnection && SecurityRoleManager.HasAccess(this.Connection, SecurityRoleRight.ViewPassword);

        /// <summary>
        /// The entry can be checked out: the data source keeps entry states and the entry is not
        /// a folder.
        /// </summary>
        public bool CanCheckOut => this.HasConnection && ConnectionStateManager.IsCheckoutSupported;

        /// <summary>
        /// A document whose file the data source keeps, in the entry (embedded) or beside it
        /// (linked file), rather than at a path or a web address.
        /// </summary>
        public bool HasEmbeddedDataInAttachment => this.IsDocument && this.CurrentConnection.Document.DocumentDataMode is DocumentDataMode.Embedded or DocumentDataMode.SingleEmbedded or DocumentDataMode.External;
    }
}
