namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Windows.Forms;
    using Daldevel.RemoteDesktopManager.Kernel;

    /// <summary>
    /// The prompts of the data source windows.
    /// </summary>
    internal static partial class UIManager
    {
        public static DialogResult ShowYesNoCancelMessage(Daldevel.Drawing.Image image, string message, string yes, string no, string cancel)
            => UIService.ShowYesNoCancelMessage(image, message, yes, no, cancel);
    }
}
