/*
 * Describes plain text documents: the localized name, the TextPlain kind and the text icon go to
 * the base constructor, then the file filter and the .txt extension are set here.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for plain text files.
    /// </summary>
    public class TextPlainDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public TextPlainDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_TextPlain,
                DocumentConnectionType.TextPlain, SvgNames.Text)
        {
            // The body runs after the base constructor, so this filter replaces any value the base
            // set.
            this.Filter = FilterConsts.TEXT_FILE_FILTER;
        }

        /// <summary>
        /// Category is not overridden here, so the base category applies.
        /// </summary>
        public override string DefaultExtension
        {
            get { return ".txt"; }
        }
    }
}
