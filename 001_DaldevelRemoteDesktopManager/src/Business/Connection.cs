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

        /// <summary>
        /// The entry stands in a vault outside the current data source's own.
        /// </summary>
        [XmlIgnore]
        public bool IsExternalRepository { get; set; }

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
        public Guid SecurityGroup { get; set; }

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
        /// The ID of the credential entry this entry takes its credentials from.
        /// </summary>
        public string CredentialConnectionID { get; set; }

        /// <summary>
        /// Copying the entry's password to the clipboard and revealing it are allowed.
        /// </summary>
        public bool AllowClipboard { get; set; } = true;

        /// <summary>
        /// The password may be used through the $PASSWORD$ variable.
        /// </summary>
        public bool AllowPasswordVariable { get; set; } = true;

        /// <summary>
        /// The user who created the entry; empty for an entry never saved.
        /// </summary>
        public string CreatedBy { get; set; }

        public string Description { get; set; }

        public EventsConnection Events { get; set; } = new EventsConnection();

        /// <summary>
        /// The entry stands inside another entry (in its <see cref="Children"/>).
        /// </summary>
        [XmlIgnore]
        public bool IsChild { get; set; }

        /// <summary>
        /// A template kept in the user's local templates rather than in the data source.
        /// </summary>
        public bool LocalTemplate { get; set; }

        public OTPConnection OTP { get; set; } = new OTPConnection();

        public SecurityConnection Security { get; set; } = new SecurityConnection();

        public TemplateConnection Template { get; set; } = new TemplateConnection();

        public ConnectionUserNameFormat UserNameFormat { get; set; }

        public VPNConnection VPN { get; set; } = new VPNConnection();

        /// <summary>
        /// A deep copy; with <paramref name="keepID"/> it keeps the entry's ID (so it still finds
        /// its place among its parents), else it gets a new one. Without
        /// <paramref name="includeChildren"/> the entries it holds are left out.
        /// </summary>
        public Connection Clone(bool keepID, bool includeChildren = true)
        {
            var clone = this.Copy();
            if (!keepID)
            {
                clone.ID = Guid.NewGuid();
            }

            if (!includeChildren)
            {
                clone.Children = null;
            }

            return clone;
        }

        /// <summary>
        /// The entry's folder path and name, as "Folder\Sub\Name".
        /// </summary>
        [XmlIgnore]
        /// <summary>
        /// The name with the entry's variables and the environment variables replaced.
        /// </summary>
        public string NameExpanded => VariableManager.ReplaceVariables(this.Name, false, true, this, 0, true, false);

        /// <summary>
        /// The entry's image at large size, that of its type.
        /// </summary>
        [XmlIgnore]
        public Daldevel.Drawing.Image LargeImage => ImageResources.GetSvgLargeImage(Daldevel.RemoteDesktopManager.Kernel.HtmlExportService.GetSvgName(this), ImagePaletteType.Color);

        public string NameFull => string.IsNullOrEmpty(this.GroupMain) ? this.Name : this.GroupMain.Trim('\\') + "\\" + this.Name;

        /// <summary>
        /// The security group is handed down to the entries under this folder.
        /// </summary>
        public bool SecurityGroupInherited { get; set; }

        public override string ToString() => this.Name;

        /// <summary>
        /// The entry's own image (the bytes of its file); null shows the image of its type.
        /// </summary>
        public byte[] ConnectionImage { get; set; }

        public DateTime? CreationDateTime { get; set; }

        /// <summary>
        /// Content to keep as the entry's private attachment when it is saved, for data sources
        /// that keep documents apart from the entry.
        /// </summary>
        [XmlIgnore]
        public global::RemoteDesktopManager.AddOn.EmbeddedDataInfo EmbeddedDataInfo { get; set; }

        public GoogleDriveConnection GoogleDrive { get; set; } = new GoogleDriveConnection();

        private string templateName;

        /// <summary>
        /// The name of the template the entry is, as the vault's template list shows it: the
        /// entry's name unless one is set.
        /// </summary>
        public string TemplateName
        {
            get => string.IsNullOrEmpty(this.templateName) ? this.Name : this.templateName;
            set => this.templateName = value;
        }

        public string ConnectionSubType { get; set; }

        /// <summary>
        /// The keys of the entry on a hub.
        /// </summary>
        public HubConnection Hub { get; set; } = new HubConnection();

        /// <summary>
        /// Set for an entry the user may only look at, such as a shortcut.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// A template shared by the vaults of the data source.
        /// </summary>
        public bool SharedTemplate { get; set; }

        public ShortcutConnection Shortcut { get; set; } = new ShortcutConnection();

        public DateTime? UpdateDateTime { get; set; }

        public string UpdatedBy { get; set; }

        /// <summary>
        /// A root entry, the one that holds the settings of a data source.
        /// </summary>
        public static Connection CreateRoot() => new Connection { ConnectionType = ConnectionType.Root };

        /// <summary>
        /// The secret value written in <paramref name="value"/>: an encrypted property, or the
        /// value in clear as the data of a property.
        /// </summary>
        public static SensitiveProperty LoadSensitivePropertyFromValue(string value)
            => SensitiveProperty.TryRead(value) ?? new SensitiveProperty { Data = value };

        public string DecryptForeignSensitiveOrPassword(SensitiveProperty property, byte[] key)
            => Daldevel.Cryptography.Managed.DecryptWithKeyAsUtf8String(property.Data, key) ?? Newtonsoft.Json.JsonConvert.SerializeObject(property);

        public void DecryptPasswords(byte[] key) => this.DecryptOwn(SensitivePropertyType.Password, key);

        public void DecryptSensitives(byte[] key) => this.DecryptOwn(SensitivePropertyType.Sensitive, key);

        public void EncryptPasswords(byte[] key) => this.EncryptOwn(SensitivePropertyType.Password, key);

        public void EncryptSensitives(byte[] key) => this.EncryptOwn(SensitivePropertyType.Sensitive, key);

        /// <summary>
        /// The secret values of the kind taken from other entries, still encrypted with their keys.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<SensitivePropertyDefinition, SensitiveProperty>> GetForeignSensitivePropertyDefinitions(SensitivePropertyType type)
            => this.GetEncrypted(type)
                .Where(p => !this.IsOwn(p.Value))
                .ToArray();

        public bool IsAnyPasswordEncrypted() => this.GetEncrypted(SensitivePropertyType.Password).Any(p => this.IsOwn(p.Value));

        public bool IsAnySensitiveEncrypted() => this.GetEncrypted(SensitivePropertyType.Sensitive).Any(p => this.IsOwn(p.Value));

        /// <summary>
        /// Marks the entry's own encrypted passwords as coming from the entry where it is now.
        /// </summary>
        public void PreparePasswords() => this.PrepareOwn(SensitivePropertyType.Password);

        public void PrepareSensitives() => this.PrepareOwn(SensitivePropertyType.Sensitive);

        public void SetSensitivePropertyValueFromString(System.Collections.Generic.KeyValuePair<SensitivePropertyDefinition, SensitiveProperty> definition, string value) => definition.Key.Value = value;

        private void DecryptOwn(SensitivePropertyType type, byte[] key)
        {
            foreach (var pair in this.GetEncrypted(type).Where(p => this.IsOwn(p.Value)))
            {
                var value = Daldevel.Cryptography.Managed.DecryptWithKeyAsUtf8String(pair.Value.Data, key);
                if (value != null)
                {
                    pair.Key.Value = value;
                }
            }
        }

        /// <summary>
        /// Encrypts the values in clear of the kind with <paramref name="key"/>, as values of this
        /// entry; values already encrypted stay as they are.
        /// </summary>
        private void EncryptOwn(SensitivePropertyType type, byte[] key)
        {
            foreach (var definition in SensitivePropertyDefinition.GetAll(this).Where(d => d.Type == type))
            {
                var value = definition.Value;
                if (string.IsNullOrEmpty(value) || SensitiveProperty.TryRead(value) != null)
                {
                    continue;
                }

                definition.Value = Newtonsoft.Json.JsonConvert.SerializeObject(new SensitiveProperty
                {
                    Data = Daldevel.Cryptography.Managed.EncryptWithKeyAsBase64String(value, key),
                    Type = type,
                    SourceRepositoryId = this.RepositoryID,
                    SourceConnectionId = this.ID.ToString(),
                });
            }
        }

        private System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<SensitivePropertyDefinition, SensitiveProperty>> GetEncrypted(SensitivePropertyType type)
            => SensitivePropertyDefinition.GetAll(this)
                .Where(d => d.Type == type)
                .Select(d => new System.Collections.Generic.KeyValuePair<SensitivePropertyDefinition, SensitiveProperty>(d, SensitiveProperty.TryRead(d.Value)))
                .Where(p => p.Value != null);

        private bool IsOwn(SensitiveProperty property)
            => string.IsNullOrEmpty(property.SourceConnectionId) || string.Equals(property.SourceConnectionId, this.ID.ToString(), StringComparison.OrdinalIgnoreCase);

        private void PrepareOwn(SensitivePropertyType type)
        {
            foreach (var pair in this.GetEncrypted(type).Where(p => this.IsOwn(p.Value)).ToArray())
            {
                pair.Value.SourceRepositoryId = this.RepositoryID;
                pair.Value.SourceConnectionId = this.ID.ToString();
                pair.Key.Value = Newtonsoft.Json.JsonConvert.SerializeObject(pair.Value);
            }
        }

        /// <summary>
        /// The content of the document as the offline cache keeps it; null when not cached.
        /// </summary>
        [XmlIgnore]
        public OfflineEmbeddedDataInfo OfflineEmbeddedDataInfo { get; set; }
    }
}
