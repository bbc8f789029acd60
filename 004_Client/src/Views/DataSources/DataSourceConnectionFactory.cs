/*
 * Maps each data source model type to the view type that edits it, and creates a view for a data
 * source by reflection.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;

using System;
using System.Collections.Generic;

namespace Client.Views.DataSources
{
    public static class DataSourceConnectionFactory
    {
        static DataSourceConnectionFactory()
        {
            ModelViewMapping = new Dictionary<Type, Type>();
            ModelViewMapping.Add(typeof(XmlConnectionDataSource), typeof(XmlConnectionView));
            
            ModelViewMapping.Add(typeof(DaldevelOnlineDriveConnectionDataSource), typeof(DODConnectionView));

            ModelViewMapping.Add(typeof(RDMOConnectionDataSource), typeof(RDMOConnectionView));

            ModelViewMapping.Add(typeof(RDMSConnectionDataSource), typeof(RDMSConnectionView));
            ModelViewMapping.Add(typeof(SQLiteConnectionDataSource), typeof(SQLiteConnectionView));

            ModelViewMapping.Add(typeof(DropBoxConnectionDataSource), typeof(DropboxConnectionView));

            ModelViewMapping.Add(typeof(SQLServerConnectionDataSource), typeof(SQLServerConnectionView));
            ModelViewMapping.Add(typeof(MySQLConnectionDataSource), typeof(MySQLConnectionView));
            // MariaDB data sources reuse the MySQL view.
            ModelViewMapping.Add(typeof(MariaDBConnectionDataSource), typeof(MySQLConnectionView));

            ModelViewMapping.Add(typeof(GoogleDriveConnectionDataSource), typeof(GoogleDriveConnectionView));
            ModelViewMapping.Add(typeof(HubPersonalConnectionDataSource), typeof(HubPersonalConnectionView));
            ModelViewMapping.Add(typeof(HubConnectionDataSource), typeof(HubConnectionView));
        }


        static Dictionary<Type, Type> ModelViewMapping { get; }

        internal static BaseDataSourceView CreateView(BaseConnectionDataSource dataSource, bool isReadOnly = false)
        {
            // Lookup is on the exact runtime type, so a subclass of a mapped type is not matched
            // and null is returned.
            Type dataSourceType = dataSource.GetType();

            if (!ModelViewMapping.ContainsKey(dataSourceType))
            {
                return null;
            }

            // The mapped view type needs a constructor taking the data source and the read-only
            // flag. Without a matching constructor, Activator throws MissingMethodException
            // instead of returning null.
            return (BaseDataSourceView)Activator.CreateInstance(ModelViewMapping[dataSourceType], dataSource, isReadOnly);
        }
    }
}
