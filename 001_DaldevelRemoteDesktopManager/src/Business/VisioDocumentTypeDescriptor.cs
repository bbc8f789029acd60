/*
 * Describes Visio drawings: the base constructor gets the localized name, the Visio kind and the
 * Visio icon, and this type then sets the file filter, the Office category and the .vsdx
 * extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for Visio drawings.
    /// </summary>
    public class VisioDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public VisioDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Visio,
                DocumentConnectionType.Visio, SvgNames.Visio)
        {
            // Assigned after the base constructor has run, so it is the filter left in place.
            this.Filter = FilterConsts.VISIO_FILTER;
        }

        /// <summary>
        /// Groups this type with the Office documents instead of the base category.
        /// </summary>
        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        public override string DefaultExtension
        {
            get { return ".vsdx"; }
        }
    }
}
