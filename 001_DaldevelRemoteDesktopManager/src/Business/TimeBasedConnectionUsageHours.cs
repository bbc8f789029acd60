namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// At which hours an entry may be opened: as the parent or the data source says, all day, or between two times.
    /// </summary>
    public enum TimeBasedConnectionUsageHours
    {
        Default,
        Inherited,
        DataSource,
        AllDay,
        TheseHours,
    }
}
