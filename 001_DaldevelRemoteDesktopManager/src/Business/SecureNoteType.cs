namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a secure note is written.
    /// </summary>
    public enum SecureNoteType
    {
        PlainText,
        RichText,
        Note,
    }
}
