/*
 * Registers email messages as a document type that uses the email file filter when choosing files
 * and reports .msg as its default extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Class connection type desriptor for Connection: Email
    /// </summary>
    public class EmailDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public EmailDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Email,
                DocumentConnectionType.Email, SvgNames.Email)
        {
            this.Filter = FilterConsts.EMAIL_FILTER;
        }

        public override string DefaultExtension
        {
            get { return ".msg"; }
        }
    }
}
