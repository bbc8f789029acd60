/*
 * Describes the PowerPoint document type. Its name, kind and icon go to the base constructor, and
 * the constructor then sets the file filter. The overrides place the type in the Office category
 * and give it a fixed default extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for PowerPoint presentations.
    /// </summary>
    public class PowerPointDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public PowerPointDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_PowerPoint,
                DocumentConnectionType.PowerPoint, SvgNames.PowerPoint)
        {
            this.Filter = FilterConsts.POWERPOINT_FILTER;
        }

        /// <summary>
        /// Overrides the base category, so this type is grouped with the Office documents.
        /// </summary>
        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        /// <summary>
        /// The modern .pptx is fixed here; it does not follow from Filter.
        /// </summary>
        public override string DefaultExtension
        {
            get { return ".pptx"; }
        }
    }
}
