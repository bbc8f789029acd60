/*
 * Holds file-dialog filters as string arrays, one array per document type, each element a
 * description followed by its patterns; the other declaration of this partial class adds the
 * remaining types.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The file-dialog filters of the document types that have their own settings page or share
    /// the default one.
    /// </summary>
    public static partial class FilterConsts
    {
        public static readonly string[] ALL_FILES_FILTER = { "All files (*.*)|*.*" };

        /// <summary>
        /// One element covers all five certificate extensions, so they form a single choice.
        /// </summary>
        public static readonly string[] CERTIFICATE_FILTER = { "Certificates (*.cer;*.crt;*.pem;*.pfx;*.p12)|*.cer;*.crt;*.pem;*.pfx;*.p12" };

        public static readonly string[] IMAGE_FILTER = { "Images (*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.svg)|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.svg" };

        public static readonly string[] ONENOTE_FILTER = { "OneNote files (*.one)|*.one" };

        public static readonly string[] PDF_FILTER = { "PDF files (*.pdf)|*.pdf" };

        public static readonly string[] PHONEBOOK_FILTER = { "Phone books (*.pbk)|*.pbk" };

        /// <summary>
        /// Two elements, so PowerPoint and OpenDocument presentations are separate choices of the
        /// same document type.
        /// </summary>
        public static readonly string[] POWERPOINT_FILTER = { "PowerPoint presentations (*.pptx;*.ppt)|*.pptx;*.ppt", "OpenDocument presentations (*.odp)|*.odp" };

        public static readonly string[] RDD_FILTER = { "RDD files (*.rdd)|*.rdd" };

        public static readonly string[] VISIO_FILTER = { "Visio drawings (*.vsdx;*.vsd)|*.vsdx;*.vsd" };
    }
}
