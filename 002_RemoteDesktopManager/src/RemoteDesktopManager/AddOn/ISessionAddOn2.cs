namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that opens sessions and is told when one closes, with the add-on settings of the
    /// entry.
    /// </summary>
    public interface ISessionAddOn2
    {
        void AfterClose(string properties);
    }
}
