/*
 * Describes the RDD document type. Its name, kind and icon go to the base constructor, which is
 * followed by setting the file filter.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for RDD files.
    /// </summary>
    public class RDDDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public RDDDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_RDD,
                DocumentConnectionType.RDD, SvgNames.RDM)
        {
            this.Filter = FilterConsts.RDD_FILTER;
        }

        /// <summary>
        /// A fixed extension that overrides the base; it is not taken from Filter.
        /// </summary>
        public override string DefaultExtension
        {
            get { return ".rdd"; }
        }
    }
}
