using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A file attached to an entry, or a private item of it (a note...), with its description.
    /// </summary>
    [Serializable]
    public class AttachmentItem
    {
        public AttachmentItem()
        {
            this.ID = Guid.NewGuid();
        }

        /// <summary>
        /// The content, while it is being saved.
        /// </summary>
        public byte[] AttachmentData { get; set; }

        public Guid ConnectionID { get; set; }

        public string Filename { get; set; }

        public Guid ID { get; set; }

        /// <summary>
        /// A private item of the entry (a note...), not listed with its files.
        /// </summary>
        public bool IsPrivate { get; set; }

        /// <summary>
        /// The password of the file; saved encrypted, as a sensitive property.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The kind of a private item, by the name of its <see cref="PrivateAttachmentType"/>.
        /// </summary>
        public string PrivateSubType { get; set; }

        public long Size { get; set; }

        public string Title { get; set; }
    }
}
