namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of private attachments an entry keeps apart from its public attachments.
    /// </summary>
    public enum PrivateAttachmentType
    {
        Attachment,
        Note,
        ConnectionDocument,
    }
}
