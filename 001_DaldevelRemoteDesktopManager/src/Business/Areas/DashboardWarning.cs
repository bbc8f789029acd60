namespace Daldevel.RemoteDesktopManager.Business.Areas
{
    /// <summary>
    /// A warning at the top of the root dashboard; its ID is what "don't show again" hides.
    /// </summary>
    public class DashboardWarning
    {
        public string Id { get; set; }

        public string Message { get; set; }

        public ActionButton[] ActionButtons { get; set; }
    }
}
