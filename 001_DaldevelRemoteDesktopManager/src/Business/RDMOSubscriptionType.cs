namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The subscription of an online account, as the program tells it.
    /// </summary>
    public enum RDMOSubscriptionType
    {
        None,
        Free,
        Team,
        Enterprise,
    }
}
