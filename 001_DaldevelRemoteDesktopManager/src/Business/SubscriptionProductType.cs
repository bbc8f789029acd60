namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The subscription product of an online account, as the account service names it.
    /// </summary>
    public enum SubscriptionProductType
    {
        None,
        Free,
        Team,
        Enterprise,
    }
}
