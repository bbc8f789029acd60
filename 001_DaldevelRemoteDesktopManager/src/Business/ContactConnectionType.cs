namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of contacts.
    /// </summary>
    public enum ContactConnectionType
    {
        _Default,
        Company,
        Customer,
    }
}
