namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The viewer a PDF document opens in.
    /// </summary>
    public enum PDFViewerType
    {
        Pdfium,
        Native,
    }
}
