namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One line of an entry's overview: a label and its value. ClassName is the CSS class the
    /// HTML writer gives the line.
    /// </summary>
    public class OverviewRow
    {
        public string ClassName { get; set; }

        public string Label { get; set; }

        public string Value { get; set; }
    }
}
