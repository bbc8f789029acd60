/*
 * Describes the phone-book document type. Its display name, DocumentConnectionType.Phonebook and
 * telephone icon go to the base constructor, and the constructor then sets the file-dialog filter.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for dial-up phone books.
    /// </summary>
    public class PhonebookDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public PhonebookDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Phonebook,
                DocumentConnectionType.Phonebook, SvgNames.Telephone)
        {
            this.Filter = FilterConsts.PHONEBOOK_FILTER;
        }

        /// <summary>
        /// A fixed value that overrides the base; it is not read from Filter.
        /// </summary>
        public override string DefaultExtension
        {
            get { return ".pbk"; }
        }
    }
}
