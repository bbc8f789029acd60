namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The dashboard warnings the user chose not to see again, kept in the options.
    /// </summary>
    static class DashboardWarningManager
    {
        internal static void HideWarning(string id)
        {
            if (!string.IsNullOrEmpty(id) && !WarningIsHidden(id))
            {
                OptionManager.Options.HiddenDashboardWarnings.Add(id);
                OptionManager.SaveOptions();
            }
        }

        internal static bool WarningIsHidden(string id) => OptionManager.Options.HiddenDashboardWarnings.Contains(id);
    }
}
