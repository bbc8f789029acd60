/*
 * Lists the kinds of document entries. The members have no explicit values, so each is numbered by
 * its position from zero, and inserting or moving one renumbers every member after it.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of documents.
    /// </summary>
    public enum DocumentConnectionType
    {
        Email,
        Html,
        OpenXmlDocument,
        RDPSentinelPassword,
        RichText,
        Spreadsheet,
        TextEditor,
        Video,
        Certificate,
        Default,
        Excel,
        HtmlEditor,
        Image,
        OneNote,
        PDF,
        Phonebook,
        PowerPoint,
        RDD,
        TextPlain,
        TextRtf,
        Visio,
        Word,
    }
}
