using System;

namespace Daldevel.RemoteDesktopManager.Business.Hub
{
    /// <summary>
    /// An attachment of a hub whose password cannot be opened: the hub has no key for it.
    /// </summary>
    public class HubAttachmentDecryptionException : Exception
    {
        public HubAttachmentDecryptionException(AttachmentItem attachment, string message)
            : base(message)
        {
            this.Attachment = attachment;
        }

        public AttachmentItem Attachment { get; }
    }
}
