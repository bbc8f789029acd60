namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What saving a row of the data source did.
    /// </summary>
    public enum SaveDataRowResult
    {
        Failed,
        Added,
        Modified,
    }
}
