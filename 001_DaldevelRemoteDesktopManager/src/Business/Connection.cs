using System;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry of a data source: a session, a credential, a data entry, a document, a folder...
    /// Its settings for each kind are kept in sub-objects, all saved with the entry.
    /// </summary>
    [Serializable]
    public class Connection : IDisposable
    {
        /// <summary>
        /// Separates the folders of an entry that stands in several folders.
        /// </summary>
        public const char GroupSeparator = ';';

        public Connection()
        {
            this.ID = Guid.NewGuid();
            this.Name = string.Empty;
            this.Group = string.Empty;
        }

        public Guid ID { get; set; }

        public string Name { get; set; }

        public ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// The folder path, with "\" between levels; an entry in several folders lists them with
        /// <see cref="GroupSeparator"/>. Never null.
        /// </summary>
        public string Group
        {
            get => this.group;
            set => this.group = value ?? string.Empty;
        }

        private string group = string.Empty;

        /// <summary>
        /// The first folder of <see cref="Group"/>.
        /// </summary>
        [XmlIgnore]
        public string GroupMain => this.Groups.First();

        /// <summary>
        /// The folders of <see cref="Group"/>; at least one, empty for the root.
        /// </summary>
        [XmlIgnore]
        public string[] Groups => this.Group.Split(GroupSeparator);

        public bool IsTemplate { get; set; }

        public bool IsPrivate { get; set; }

        public string RepositoryID { get; set; }

        public string PrivateKeyConnectionID { get; set; }

        public CredentialsConnection Credentials { get; set; } = new CredentialsConnection();

        /// <summary>
        /// The settings of the data source, kept on its root entry.
        /// </summary>
        public RootConnection Root { get; set; } = new RootConnection();

        /// <summary>
        /// The entries this one holds, for kinds that group other entries.
        /// </summary>
        public Connection[] Children { get; set; }

        [XmlIgnore]
        public bool HasChildren => this.Children != null && this.Children.Length > 0;

        /// <summary>
        /// A deep copy with the same ID.
        /// </summary>
        public Connection Copy()
        {
            return SerializationManager.LoadObjectFromString<Connection>(SerializationManager.SaveObjectToString(this));
        }

        /// <summary>
        /// Lets go of the children, so a disposed list keeps no entries alive.
        /// </summary>
        public void Dispose()
        {
            this.Children = null;
        }

        public string Host { get; set; }

        /// <summary>
        /// The name of the entry's kind, in the UI language.
        /// </summary>
        [XmlIgnore]
        public string ConnectionTypeName => LocalizationManager.GetEnumText(this.ConnectionType);

        /// <summary>
        /// Where an imported entry came from.
        /// </summary>
        public string ImportSource { get; set; }

        public DataEntryConnection DataEntry { get; set; } = new DataEntryConnection();

        /// <summary>
        /// What a server said of the entry when it sent it: changed or removed.
        /// </summary>
        [XmlIgnore]
        public IntelligentCacheAction IntelligentCacheAction { get; set; }

        /// <summary>
        /// The security group of the entry on a server.
        /// </summary>
        public string SecurityGroup { get; set; }

        public string[] AlternateHostList { get; set; } = new string[0];

        public CmdConnection Cmd { get; set; } = new CmdConnection();

        public AddOnConnection AddOn { get; set; } = new AddOnConnection();

        public BeyondTrustPasswordSafeConsoleConnection BeyondTrustPasswordSafeConsole { get; set; } = new BeyondTrustPasswordSafeConsoleConnection();

        public BoxNetConnection BoxNet { get; set; } = new BoxNetConnection();

        /// <summary>
        /// The command a command-line entry or tool runs, with its arguments.
        /// </summary>
        public string CommandLine { get; set; }

        public string CommandLineWorkingDirectory { get; set; }

        /// <summary>
        /// The name the credentials are looked up by in the user's private vault.
        /// </summary>
        public string CredentialPrivateVaultSearchString { get; set; }

        public CyberArkDashboardConnection CyberArkDashboard { get; set; } = new CyberArkDashboardConnection();

        public CyberArkPSMConnection CyberArkPSM { get; set; } = new CyberArkPSMConnection();

        public DeskRollConnection DeskRoll { get; set; } = new DeskRollConnection();

        public DocumentConnection Document { get; set; } = new DocumentConnection();

        public FileExplorerConnection FileExplorer { get; set; } = new FileExplorerConnection();

        public GroupDetailsConnection GroupDetails { get; set; } = new GroupDetailsConnection();

        /// <summary>
        /// The generic host fields (with <see cref="Host"/>), used by the types that keep no
        /// settings of their own.
        /// </summary>
        public string HostDomain { get; set; }

        public string HostPassword { get; set; }

        /// <summary>
        /// 0 or less: the default port of the type.
        /// </summary>
        public int HostPort { get; set; }

        public string HostUserName { get; set; }

        public ConnectionMetaInformation MetaInformation { get; set; } = new ConnectionMetaInformation();

        /// <summary>
        /// Opens in a tab of the program rather than in its own program.
        /// </summary>
        public bool OpenEmbedded { get; set; }

        public PowerShellConnection PowerShell { get; set; } = new PowerShellConnection();

        public string PrivateKeySearchString { get; set; }

        public ScriptConnection Script { get; set; } = new ScriptConnection();

        /// <summary>
        /// The variant of the type, e.g. the protocol of a file transfer entry (an enum value).
        /// </summary>
        public int SubMode { get; set; }

        public TerminalConnection Terminal { get; set; } = new TerminalConnection();

        public WebConnection Web { get; set; } = new WebConnection();

        /// <summary>
        /// The address of a web entry; several are separated by ";".
        /// </summary>
        public string WebBrowserUrl { get; set; }

        /// <summary>
        /// The first address of <see cref="WebBrowserUrl"/>; never null.
        /// </summary>
        [XmlIgnore]
        public string WebBrowserUrlMain => (this.WebBrowserUrl ?? string.Empty).Split(';')[0].Trim();

        /// <summary>
        /// The ID of the credential entry whose credentials this entry uses.
        /// </summary>
        public string CredentialConnectionID { get; set; }

        /// <summary>
        /// The content of the document as the offline cache keeps it; null when not cached.
        /// </summary>
        [XmlIgnore]
        public OfflineEmbeddedDataInfo OfflineEmbeddedDataInfo { get; set; }
    }
}
