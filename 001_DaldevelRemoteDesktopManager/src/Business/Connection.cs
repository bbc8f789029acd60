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
    }
}
