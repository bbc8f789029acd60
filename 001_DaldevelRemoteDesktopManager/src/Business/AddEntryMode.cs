namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a new entry of the vault is begun.
    /// </summary>
    public enum AddEntryMode
    {
        /// <summary>
        /// The user picks the type of the entry.
        /// </summary>
        Default,

        /// <summary>
        /// The user picks a template of the vault.
        /// </summary>
        Template,
    }
}
