/*
 * Gives the image document type its resource name, type value and image icon through the base
 * constructor, then sets the image file filter; .png is its default extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for image files.
    /// </summary>
    public class ImageDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public ImageDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Image,
                DocumentConnectionType.Image, SvgNames.Image)
        {
            this.Filter = FilterConsts.IMAGE_FILTER;
        }

        public override string DefaultExtension
        {
            // Returned with its leading dot.
            get { return ".png"; }
        }
    }
}
