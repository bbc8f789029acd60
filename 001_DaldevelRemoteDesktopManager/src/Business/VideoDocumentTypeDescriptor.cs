/*
 * Describes the video document type, filtering for video files with .avi as default extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Class connection type desriptor for Connection: VIDEO
    /// </summary>
    public class VideoDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public VideoDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Video,
                DocumentConnectionType.Video, SvgNames.Video)
        {
            this.Filter = FilterConsts.VIDEO_FILTER;
            // Video documents are marked as openable externally but not embedded.
            SupportExternal = true;
            SupportEmbedded = false;
        }

        public override string DefaultExtension
        {
            get { return ".avi"; }
        }
    }
}
