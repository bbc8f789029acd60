namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The image names of the Keeper credential type and windows.
    /// </summary>
    public static partial class SvgNames
    {
        public const string Keeper = "Keeper";
    }
}
