/*
 * Declares the remaining document-type filters of FilterConsts; a type may list several elements,
 * one per format it accepts.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The file-dialog filters of the document types, "Description|*.ext;*.ext".
    /// </summary>
    public static partial class FilterConsts
    {
        /// <summary>
        /// Outlook .msg and standard .eml messages are two separate elements of the e-mail type.
        /// </summary>
        public static readonly string[] EMAIL_FILTER = { "Outlook messages (*.msg)|*.msg", "E-mail messages (*.eml)|*.eml" };

        /// <summary>
        /// Three elements: Excel workbooks, OpenDocument spreadsheets and CSV files all count as
        /// Excel documents here.
        /// </summary>
        public static readonly string[] EXCEL_FILTER = { "Excel workbooks (*.xlsx;*.xls)|*.xlsx;*.xls", "OpenDocument spreadsheets (*.ods)|*.ods", "CSV files (*.csv)|*.csv" };

        public static readonly string[] HTML_FILTER = { "HTML files (*.html;*.htm)|*.html;*.htm" };

        public static readonly string[] OPEN_DOCUMENT_FILTER = { "OpenDocument texts (*.odt)|*.odt" };

        public static readonly string[] RTF_FILTER = { "Rich text files (*.rtf)|*.rtf" };

        public static readonly string[] TEXT_FILE_FILTER = { "Text files (*.txt)|*.txt" };

        public static readonly string[] VIDEO_FILTER = { "Video files (*.avi;*.mp4;*.mkv;*.mov;*.wmv)|*.avi;*.mp4;*.mkv;*.mov;*.wmv" };

        public static readonly string[] WORD_FILTER = { "Word documents (*.docx;*.doc)|*.docx;*.doc" };
    }
}
