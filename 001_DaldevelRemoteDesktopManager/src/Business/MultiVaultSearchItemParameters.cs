namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What to look for when searching the entries of several vaults at once.
    /// </summary>
    public class MultiVaultSearchItemParameters
    {
        /// <summary>
        /// Text the name, folder or host of an entry must hold, ignoring case.
        /// </summary>
        public string Text { get; set; }
    }
}
