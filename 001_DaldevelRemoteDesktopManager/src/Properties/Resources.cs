namespace Daldevel.RemoteDesktopManager.Properties
{
    using Daldevel.RemoteDesktopManager.Managers;

    /// <summary>
    /// The program's resources that are whole files rather than strings.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The Handlebars template of the root dashboard page.
        /// </summary>
        public static string RootDashboardOverview => ManifestManager.GetText("Daldevel.RemoteDesktopManager.Resources.Html.RootDashboardOverview.hbs");
    }
}
