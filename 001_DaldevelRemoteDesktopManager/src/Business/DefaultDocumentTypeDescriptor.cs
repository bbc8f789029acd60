namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for any file, opened in the program the system gives for it.
    /// </summary>
    public class DefaultDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public DefaultDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Default,
                DocumentConnectionType.Default, SvgNames.Other)
        {
            this.Filter = FilterConsts.ALL_FILES_FILTER;
        }

        public override string DefaultExtension
        {
            get { return string.Empty; }
        }
    }
}
