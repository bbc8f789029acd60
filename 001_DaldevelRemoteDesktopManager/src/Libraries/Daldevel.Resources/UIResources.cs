namespace Daldevel.Resources
{
    /// <summary>
    /// The shared texts of the maker's libraries; the program's own texts are in
    /// Daldevel.RemoteDesktopManager.Properties.UIResources.
    /// </summary>
    public static class UIResources
    {
    }
}
