/*
 * Edits a credential connection that takes its secret from a connection string. The data source
 * combo decides which data providers are offered, and the string itself sits in a masked
 * PasswordEntry. The constructor selects the stored data source, then builds the provider list
 * from it, then fills the string. Save reads the enum in column 1 of each combo and writes all
 * three values back to the connection's Credentials.
 */
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;
using System;
using System.Collections.Generic;
using UI = Daldevel.RemoteDesktopManager.Business;
using DB = Daldevel.RemoteDesktopManager;

namespace Client.Views.Connections.CredentialSettings
{
	[UI.EditorForTypeDescriptor(typeof(UI.ConnectionStringCredentialResolverConnectionTypeDescriptor))]
	public class ConnectionStringCredentialSettingsView : BaseConnectionSettingsView
	{
		#region Global Variables
#pragma warning disable CS0649, CS0169

		[Builder.Object] private readonly ComboBox cbDataProvider;
		[Builder.Object] private readonly ComboBox cbDataSource;

#pragma warning restore CS0649, CS0169


		private readonly PasswordEntry txtConnectionString;
		private readonly Connection credentialsConnection;
		#endregion

		#region Constructors

		public ConnectionStringCredentialSettingsView(Connection credentialsConnection)
			: this(credentialsConnection, BuilderHelper.CreateBuilder(GetFilePath()))
		{
		}

		private ConnectionStringCredentialSettingsView(Connection credentialsConnection, Builder builder)
			: base(builder.GetRawOwnedObject("MainWidget"))
		{
			builder.Autoconnect(this);
			this.Translate();

			this.credentialsConnection = credentialsConnection;
			// The visibility button wrapper is not kept; the same builder object is fetched again
			// as a Button to pair with the entry.
			new PasswordVisibilityButton(builder.GetRawOwnedObject("butHidePassword"));
			txtConnectionString = new PasswordEntry(builder.GetRawOwnedObject("txtConnectionString"), builder.GetObject("butHidePassword") as Button) { TouchConnection = credentialsConnection };
			// Odbc is passed as the extra value list, and the row equal to the stored data source
			// is selected.
			cbDataSource.PopulateLocalized<DB.ConnectionStringDataSourceType>(c => c == credentialsConnection.Credentials.DataSourceType, new DB.ConnectionStringDataSourceType[] { DB.ConnectionStringDataSourceType.Odbc });
			// Must follow the data source fill because it reads the active data source row; its
			// handler signature lets it be called here with this and EventArgs.Empty.
			LoadDataProviders(this, EventArgs.Empty);
			txtConnectionString.Password = credentialsConnection.Credentials.ConnectionString;
		}
		#endregion

		#region Overrides

		public override bool Save()
		{
			TreeIter iter;
			// Save fails without a message when a combo has no active row; if only the provider
			// combo is empty, DataSourceType has already been written.
			if (!cbDataSource.GetActiveIter(out iter))
			{
				return false;
			}
			// Column 1 is read as an int, then cast to the enum.
			credentialsConnection.Credentials.DataSourceType = (DB.ConnectionStringDataSourceType)(int)cbDataSource.Model.GetValue(iter, 1);

			if (!cbDataProvider.GetActiveIter(out iter))
			{
				return false;
			}
			credentialsConnection.Credentials.DataProviderType = (DB.ConnectionStringDataProviderType)(int)cbDataProvider.Model.GetValue(iter, 1);
			credentialsConnection.Credentials.ConnectionString = txtConnectionString.Password;

			return true;
		}

		#endregion

		#region Methods

		private void LoadDataProviders(object sender, EventArgs args)
		{
			((ListStore)this.cbDataProvider.Model).Clear();
			var banList = new List<DB.ConnectionStringDataProviderType>();
			TreeIter iter;
			// The provider list has already been cleared, so with no active data source it stays
			// empty.
			if (!cbDataSource.GetActiveIter(out iter))
			{
				return;
			}
			// Each data source maps to a fixed banList; any value not listed here, such as Odbc,
			// leaves it empty.
			switch ((DB.ConnectionStringDataSourceType)(int)cbDataSource.Model.GetValue(iter, 1))
			{
				case DB.ConnectionStringDataSourceType.SQLServer:
					banList.Add(DB.ConnectionStringDataProviderType.OracleManagedDataAccess);
					banList.Add(DB.ConnectionStringDataProviderType.MySqlData);
					break;
				case DB.ConnectionStringDataSourceType.PostgreSQL:
					banList.Add(DB.ConnectionStringDataProviderType.OracleManagedDataAccess);
					banList.Add(DB.ConnectionStringDataProviderType.MySqlData);
					banList.Add(DB.ConnectionStringDataProviderType.Npgsql);
					break;
				case DB.ConnectionStringDataSourceType.MySQL:
					banList.Add(DB.ConnectionStringDataProviderType.OracleManagedDataAccess);
					banList.Add(DB.ConnectionStringDataProviderType.SystemDataSQLite);
					break;
				case DB.ConnectionStringDataSourceType.Oracle:
					banList.Add(DB.ConnectionStringDataProviderType.OracleManagedDataAccess);
					banList.Add(DB.ConnectionStringDataProviderType.MySqlData);
					banList.Add(DB.ConnectionStringDataProviderType.SystemDataSQLite);
					break;
				case DB.ConnectionStringDataSourceType.SQLite:
					banList.Add(DB.ConnectionStringDataProviderType.MySqlData);
					banList.Add(DB.ConnectionStringDataProviderType.SystemDataSQLite);
					banList.Add(DB.ConnectionStringDataProviderType.Npgsql);
					break;
			}

			// The predicate matches the stored provider, or every row when the stored provider is
			// itself in banList; for example, a stored MySqlData with SQLServer selected makes it
			// true for each row.
			cbDataProvider.PopulateLocalized<DB.ConnectionStringDataProviderType>(c => banList.Contains(credentialsConnection.Credentials.DataProviderType) || c == credentialsConnection.Credentials.DataProviderType, banList.ToArray());
		}

		#endregion
	}
}
