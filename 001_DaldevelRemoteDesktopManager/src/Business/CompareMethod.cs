namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a rule compares a text with its pattern.
    /// </summary>
    public enum CompareMethod
    {
        Equals,
        Contains,
        StartWith,
        EndWith,
    }
}
