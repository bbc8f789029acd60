/*
 * Certificate document type: its localized name, its document kind, the certificate icon, the
 * file-picker filter and the extension a new file gets.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for certificate files.
    /// </summary>
    public class CertificateDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public CertificateDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Certificate,
                DocumentConnectionType.Certificate, SvgNames.Certificates)
        {
            // Set after the base constructor runs, so it replaces any filter set there.
            this.Filter = FilterConsts.CERTIFICATE_FILTER;
        }

        public override string DefaultExtension
        {
            // Includes the leading dot.
            get { return ".cer"; }
        }
    }
}
