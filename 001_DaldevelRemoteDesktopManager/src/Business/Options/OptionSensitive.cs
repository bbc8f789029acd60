/*
 * Keeps the user's connection data sources sorted by name and exposes them to XML serialization
 * through the DataSources array, along with per-source local user settings and a device key. Each
 * mutating method drops the cached array, changes the binding list, re-sorts it with an ordinal
 * name comparison and rebuilds the cache. The getter therefore returns either that snapshot or a
 * copy of the live list. WaykBusinessOnlineVault sources are logged off before being removed,
 * replaced or cleared. Loading goes through the DataSources setter, which clears everything before
 * taking the new set.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
	[Serializable]
	[XmlSerializerAssembly("RemoteDesktopManager.Core.XmlSerializers")]
	public class OptionSensitive
	{
		[XmlIgnore]
		public bool IsLoaded;

		[DefaultValue(typeof(bool), "true")]
		public bool FirstTimeOpening { get; set; } = true;

		[XmlIgnore]
		private readonly SortableBindingList<BaseConnectionDataSource> dataSourceList = new SortableBindingList<BaseConnectionDataSource>();
		[XmlIgnore]
		private BaseConnectionDataSource[] dataSourceArray;

		[XmlIgnore]
		public SortableBindingList<BaseConnectionDataSource> DataSourceList
		{
			get { return dataSourceList; }
		}

		[DefaultValue(null)]
		public LucidDeviceKey DeviceKey { get; set; }

		[XmlIgnore]
		private (string, DataSourceUserSettings)[] localUserSettings;

		[DefaultValue(null)]
		public (string dataSourceIdOrUserId, DataSourceUserSettings userSettings)[] LocalUserSettings
		{
			// A null field is replaced by a stored empty array on first read, so readers never get
			// null even after the setter was given null.
			get { return localUserSettings ?? (localUserSettings = Array.Empty<(string, DataSourceUserSettings)>()); }
			set { localUserSettings = value; }
		}

		public void AddDataSource(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
				return;
			// Clearing the cache first makes DataSources fall back to copying the live list while
			// it is being changed.
			dataSourceArray = null;
			dataSourceList.Add(dataSource);
			// Ordinal comparison orders by character code, so uppercase sorts before lowercase:
			// names b, A, a end up as A, a, b.
			dataSourceList.Sort((aDataSourceA, aDataSourceB) => string.CompareOrdinal(aDataSourceA.Name, aDataSourceB.Name));
			dataSourceArray = dataSourceList.ToArray();
		}

		public void DataSourceListClear()
		{
			// Logoff failures are swallowed so that one vault source cannot stop the whole list
			// from being cleared.
			foreach (var dataSource1 in dataSourceList.Where(d => d.DataSourceType == DataSourceType.WaykBusinessOnlineVault))
			{
				try
				{
					dataSource1.Logoff(true);
				}
				catch
				{
					// ignored
				}
			}

			dataSourceList.Clear();
			dataSourceArray = null;
			PrivateConnectionManager.ClearDataSources();
		}

		public void InitializeOptionsSensitive()
		{
			// Seeds a local SQLite source (Connections.db in the local application directory) only
			// when no data source exists yet.
			if (DataSourceList.Count == 0)
				this.AddDataSource(new SQLiteConnectionDataSource() { Database = Path.Combine(FileManager.LocalApplicationDirectory, "Connections.db"), Name = UIResources.gbLocalDataSource });
		}

		public void RemoveDataSource(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
				return;

			if (dataSource.DataSourceType == DataSourceType.WaykBusinessOnlineVault)
				dataSource.Logoff(true);

			dataSourceArray = null;
			dataSourceList.Remove(dataSource);
			dataSourceArray = dataSourceList.ToArray();
		}

		public bool UpdateDataSource(BaseConnectionDataSource newDataSource)
		{
			if (newDataSource == null)
				return false;

			// Matching is by ID, so a renamed source is still found; the method returns false when
			// no entry has that ID.
			var editedConnection = dataSourceList.FirstOrDefault(x => x.ID == newDataSource.ID);

			if (editedConnection == null)
				return false;

			if (editedConnection.DataSourceType == DataSourceType.WaykBusinessOnlineVault)
				editedConnection.Logoff(true);

			dataSourceArray = null;
			var editedConnectionIndex = dataSourceList.IndexOf(editedConnection);

			dataSourceList.RemoveAt(editedConnectionIndex);

			// The replacement is appended and then sorted, so it lands at its new name's position
			// rather than at the old index.
			dataSourceList.Add(newDataSource);

			dataSourceList.Sort((aDataSourceA, aDataSourceB) => string.CompareOrdinal(aDataSourceA.Name, aDataSourceB.Name));

			dataSourceArray = dataSourceList.ToArray();

			return true;
		}

		public bool ShouldSerializeLocalUserSettings()
		{
			// Follows XmlSerializer's ShouldSerialize convention: the array is written only when
			// at least one entry has non-empty settings.
			if (!ArrayUtils.IsNullOrEmpty(LocalUserSettings))
				return LocalUserSettings.Any(x => x.Item2.IsEmpty == false);
			return false;
		}
	
		/// <summary>
		/// Lists each concrete data-source type so the serializer can write and read this
		/// polymorphic array with a distinct element per subtype.
		/// </summary>
		[XmlArrayItem(typeof(DaldevelOnlineDriveConnectionDataSource))]
		[XmlArrayItem(typeof(DropBoxConnectionDataSource))]
		[XmlArrayItem(typeof(FtpConnectionDataSource))]
		[XmlArrayItem(typeof(GoogleDriveConnectionDataSource))]
		[XmlArrayItem(typeof(MariaDBConnectionDataSource))]
		[XmlArrayItem(typeof(MySQLConnectionDataSource))]
		[XmlArrayItem(typeof(RDMOConnectionDataSource))]
		[XmlArrayItem(typeof(RDMSConnectionDataSource))]
		[XmlArrayItem(typeof(S3ConnectionDataSource))]
		[XmlArrayItem(typeof(SFTPConnectionDataSource))]
		[XmlArrayItem(typeof(SQLServerConnectionDataSource))]
		[XmlArrayItem(typeof(SQLiteConnectionDataSource))]
		[XmlArrayItem(typeof(WebConnectionDataSource))]
		[XmlArrayItem(typeof(WebDavConnectionDataSource))]
		[XmlArrayItem(typeof(XmlConnectionDataSource))]
		[XmlArrayItem(typeof(HubConnectionDataSource))]
		[XmlArrayItem(typeof(HubPersonalConnectionDataSource))]
		[XmlArrayItem(typeof(WaykConnectionDataSource))]
		public BaseConnectionDataSource[] DataSources
		{
			get
			{
				if (dataSourceArray != null)
					return dataSourceArray;
				return dataSourceList.ToArray();
			}
			set
			{
				// Clearing first logs off vault sources and empties PrivateConnectionManager's
				// sources before the incoming set replaces the list.
				DataSourceListClear();
				foreach (var dataSource1 in value)
				{
					dataSourceList.Add(dataSource1);
				}

				dataSourceList.Sort((aDataSourceA, aDataSourceB) => string.CompareOrdinal(aDataSourceA.Name, aDataSourceB.Name));
				dataSourceArray = dataSourceList.ToArray();
			}
		}
	}
}
