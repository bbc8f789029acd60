/*
 * Base panel for editing a connection data source. Its virtual members default to an XML type with
 * an empty subtype, a no-op Save, no object returned from SaveDataSourceObject, and validation
 * that always passes.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

using Gtk;

using System;

namespace Client.Views.DataSources
{
    public class BaseDataSourceView : Box
    {
        /// <summary>
        /// Flag for derived views, which this class never reads.
        /// </summary>
        protected bool upgradeDatabaseMode;

        protected BaseDataSourceView(IntPtr raw) : base(raw)
        {
        }

        public BaseConnectionDataSource ConnectionDataSource { get; set; }
        public virtual string DataSourceSubType { get { return String.Empty; } }
        public virtual DataSourceType DataSourceType { get { return DataSourceType.XML; } }

        public virtual void Save()
        {
        }

        public virtual BaseConnectionDataSource SaveDataSourceObject(BaseConnectionDataSource dataSource)
        {
            return null;
        }
        public virtual bool ValidateDataSource()
        {
            return true;
        }
    }
}
