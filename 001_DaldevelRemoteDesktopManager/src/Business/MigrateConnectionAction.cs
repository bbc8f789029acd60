namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One step of the migration of the entries of a data source to the next data version; true
    /// when it changed the entry, which is then saved.
    /// </summary>
    public delegate bool MigrateConnectionAction(Connection connection);
}
