namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The overall level of a security score.
    /// </summary>
    public enum SecurityDashboardLevelResult
    {
        Inconclusive,
        Deficient,
        Medium,
        Good,
        Optimal,
    }
}
