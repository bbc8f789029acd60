namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The database kinds a connection-string credential can name.
    /// </summary>
    public enum ConnectionStringDataSourceType
    {
        SQLServer,
        PostgreSQL,
        MySQL,
        Oracle,
        SQLite,
        Odbc,
    }
}
