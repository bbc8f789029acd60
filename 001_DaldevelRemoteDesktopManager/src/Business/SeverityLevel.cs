namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How much a weak setting matters.
    /// </summary>
    public enum SeverityLevel
    {
        Low,
        Medium,
        High,
        VeryHigh,
        Critical,
        Recommendation,
    }
}
