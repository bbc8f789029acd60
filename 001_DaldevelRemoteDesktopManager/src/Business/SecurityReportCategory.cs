namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The part of the security dashboard a setting belongs to.
    /// </summary>
    public enum SecurityReportCategory
    {
        Security,
        Datasource,
    }
}
