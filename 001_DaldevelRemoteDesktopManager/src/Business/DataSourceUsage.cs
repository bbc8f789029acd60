namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who a data source is meant for.
    /// </summary>
    public enum DataSourceUsage
    {
        Personal,
        PersonalTeam,
    }
}
