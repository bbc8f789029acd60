namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether an entry must be checked out before use: as the root says, never, on demand, always, or asked.
    /// </summary>
    public enum CheckOutMode
    {
        Default,
        Disable,
        Optional,
        Required,
        Prompt,
    }
}
