using System;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A place where entries are kept. Its persisted settings are saved in the sensitive options;
    /// the entries it holds are read into its <see cref="Engine"/>.
    /// </summary>
    [Serializable]
    public abstract class BaseConnectionDataSource : IDisposable
    {
        private ConnectionEngine engine;

        protected BaseConnectionDataSource()
        {
            this.ID = Guid.NewGuid();
            this.Name = string.Empty;
        }

        public Guid ID { get; set; }

        public string Name { get; set; }

        [XmlIgnore]
        public abstract DataSourceType DataSourceType { get; }

        /// <summary>
        /// The entries of this data source, read by <see cref="ConnectionEngine.Load"/>.
        /// </summary>
        [XmlIgnore]
        public ConnectionEngine Engine => this.engine ??= new ConnectionEngine(this);

        [XmlIgnore]
        public virtual bool IsLogged { get; set; }

        [XmlIgnore]
        public virtual string RepositoryID { get; set; }

        public virtual bool DeleteConnection(Connection connection)
            => throw new NotSupportedException();

        public virtual void Dispose()
        {
        }

        public virtual Connection[] GetConnections() => Array.Empty<Connection>();

        public virtual void Login()
        {
            this.IsLogged = true;
        }

        public virtual void Logoff(bool resetCredentials = true)
        {
            this.IsLogged = false;
        }

        /// <summary>
        /// Saves the entry; true when it was new.
        /// </summary>
        public virtual bool? SaveConnection(Connection connection)
            => throw new NotSupportedException();
    }
}
