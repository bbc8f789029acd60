namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of private items of an entry.
    /// </summary>
    public enum PrivateAttachmentType
    {
        Attachment,
        Note,
    }
}
