namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The .NET data providers a connection-string credential can name.
    /// </summary>
    public enum ConnectionStringDataProviderType
    {
        Default,
        OracleManagedDataAccess,
        MySqlData,
        SystemDataSQLite,
        Npgsql,
    }
}
